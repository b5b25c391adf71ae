/*
 * Collection of Table objects addressed by name. GetTable finds a table by exact name, SearchTable
 * uses that lookup and then hands the cell search to the table found, and Clone deep-copies every
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Table.Data
{
    /// <summary>Tableの多次元配列</summary>
    [Serializable]
    public class ArrayOfTable : MLDataCollectionBase<Table>
    {
        #region [ENSURE : IDataBase]

        /// <summary>複製を作成</summary>
        public override Object Clone()
        {
            ArrayOfTable oItem = new ArrayOfTable();
            foreach (Table child in this)
            {
                oItem.Add(child.Clone() as Table);
            }
            return oItem;
        }

        #endregion

        #region "method"
        /// <summary>テーブル取得</summary>
        public Table GetTable(string sTableName)
        {
            // Uses case-sensitive string equality and returns the first table with that name, or
            // null when none matches.
            return this.Where(oItem => oItem.Name == sTableName).FirstOrDefault();
        }

        /// <summary>名称一覧を取得します</summary>
        public List<string> GetNames()
        {
            return this.Select(oItem => oItem.Name).ToList();
        }

        /// <summary>テーブル検索(ファイル名/条件指定)</summary>
        public EnumSearchResult SearchTable(string sTableFileFullPath, string sTableName, EnumTableCell eTableCell, string sCompareValue, MLEncoding oMLEncoding, out string sValue)
        {
            // sValue is cleared first so the out value is set even when the table is missing and
            // NotExistTable is returned.
            sValue = string.Empty;
            Table oTable = GetTable(sTableName);
            if (oTable == null)
            {
                return EnumSearchResult.NotExistTable;
            }
            else
            {
                return oTable.SearchTable(sTableFileFullPath, eTableCell, sCompareValue, oMLEncoding, out sValue);
            }
        }
        #endregion
    }
}
