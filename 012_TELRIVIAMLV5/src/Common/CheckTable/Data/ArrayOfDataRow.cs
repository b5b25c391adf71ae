/*
 * Holds the rows of a table, where each row is an ArrayOfCheckTableDataItem. Clone adds a Clone of
 * every row to a new collection, so the copy gets its own row collections.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
    [Serializable()]
    public class ArrayOfDataRow : MLDataCollectionBase<ArrayOfCheckTableDataItem>
    {
        public override object Clone()
        {
            ArrayOfDataRow oArrayOfDataRow = new ArrayOfDataRow();

            foreach (ArrayOfCheckTableDataItem oArrayOfCheckTableDataItem in this)
            {
                oArrayOfDataRow.Add(oArrayOfCheckTableDataItem.Clone() as ArrayOfCheckTableDataItem);
            }
            return oArrayOfDataRow;
        }
    }

}
