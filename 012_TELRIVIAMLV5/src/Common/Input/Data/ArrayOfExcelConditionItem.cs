/*
 * Copies a collection of Excel condition items into a new collection, adding each item's own Clone
 * result in source order, so the copy holds its own item instances.
 */
namespace TELRIVIA.MLV5.Common.Input.Data
{
    using System;

    [Serializable()]
    public class ArrayOfExcelConditionItem : MLDataCollectionBase<ExcelConditionItem>
    {
        /// <summary>Clone</summary>
        /// <remarks>2025.03.28</remarks>
        public override object Clone()
        {
            ArrayOfExcelConditionItem oItems = new ArrayOfExcelConditionItem();
            foreach(ExcelConditionItem oItem in this)
            {
                oItems.Add(oItem.Clone() as ExcelConditionItem);
            }
            return oItems;
        }
    }
}
