/*
 * Collection of TableItem rows whose Clone fills a new collection with a clone of each item, so no
 * rows are shared.
 */
using System;

namespace TELRIVIA.MLV5.Common.Table.Data
{
    /// <summary>TableItemの多次元配列</summary>
    [Serializable]
    public class ArrayOfTableItem : MLDataCollectionBase<TableItem>
    {
        #region [ENSURE : IDataBase]

        /// <summary>複製を作成</summary>
        public override Object Clone()
        {
            ArrayOfTableItem oItem = new ArrayOfTableItem();
            foreach (TableItem child in this)
            {
                oItem.Add(child.Clone() as TableItem);
            }
            return oItem;
        }

        #endregion
    }
}
