/*
 * Holds a serializable list of check tables, finds one by name and passes a value search on to it,
 * turning a missing table into an error result. Clone copies each table through CheckTable.Clone,
 * so the copy shares no rows with the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
    [Serializable]
    public class ArrayOfCheckTable : MLDataCollectionBase<CheckTable>
    {
        #region Public Methods

        /// <summary>
        /// このオブジェクトのディープコピーを実行します。
        /// </summary>
        /// <returns>このオブジェクトのディープコピー</returns>
        public override object Clone()
        {
            ArrayOfCheckTable result = new ArrayOfCheckTable();
            foreach (CheckTable item in this)
            {
                result.Add(item.Clone() as CheckTable);
            }
            return result;
        }

        public CheckTable GetCheckTable(string sCheckTableName)
        {
            // Uses string equality, so the match is case-sensitive. With duplicate names the first
            // table in list order wins, and no match gives null.
            return this.Where(oItem => oItem.Name == sCheckTableName).FirstOrDefault();
        }

        public List<string> GetNames()
        {
            return this.Select(oItem => oItem.Name).ToList();
        }

        public EnumSearchResult SearchCheckTable(string sCheckTableName, int nConditionNumber, string sCompareValue, MLEncoding oByteEncoding, out EnumCheckTableError eError)
        {
            // Assigned before the lookup because an out parameter must be set on every path. It
            // stays OK whenever the table exists, even when the search returns Unmatch.
            eError = EnumCheckTableError.OK;

            CheckTable oTable = this.GetCheckTable(sCheckTableName);
            if (oTable == null)
            {
                eError = EnumCheckTableError.GetTableError;
                return EnumSearchResult.Error;
            }
            return oTable.SearchCheckTable(nConditionNumber, sCompareValue, oByteEncoding);
        }

        #endregion
    }
}
