/*
 * Builds a copy of a collection of Excel sort items by adding, in source order, the result of each
 * item's own Clone to a new collection.
 */
namespace TELRIVIA.MLV5.Common.Input.Data
{
    using System;

    [Serializable()]
    public class ArrayOfExcelSortItem : MLDataCollectionBase<ExcelSortItem>
    {
        /// <summary>Clone</summary>
        /// <remarks>2025.03.28</remarks>
        public override object Clone()
        {
            ArrayOfExcelSortItem oItems = new ArrayOfExcelSortItem();
            foreach(ExcelSortItem oItem in this)
            {
                oItems.Add(oItem.Clone() as ExcelSortItem);
            }
            return oItems;
        }
    }
}
