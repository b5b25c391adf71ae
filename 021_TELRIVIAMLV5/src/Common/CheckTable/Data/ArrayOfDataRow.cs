/*
 * Holds the rows of a check table, each row an ArrayOfCheckTableDataItem. Clone calls Clone on
 * each row, and each row in turn clones its items, so the copy is deep down to the items.
 */
using System;

namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
    [Serializable]
    public class ArrayOfDataRow : MLDataCollectionBase<ArrayOfCheckTableDataItem>
    {
        #region Public Methods

        /// <summary>
        /// このオブジェクトのディープコピーを実行します。
        /// </summary>
        /// <returns>このオブジェクトのディープコピー</returns>
        public override object Clone()
        {
            ArrayOfDataRow result = new ArrayOfDataRow();
            foreach (ArrayOfCheckTableDataItem item in this)
            {
                result.Add(item.Clone() as ArrayOfCheckTableDataItem);
            }
            return result;
        }

        #endregion
    }
}
