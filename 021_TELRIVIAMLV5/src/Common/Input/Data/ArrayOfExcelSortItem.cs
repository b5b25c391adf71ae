/*
 * Holds the ExcelSortItem list and produces a copy whose items are clones, so edits to the copy's
 * items leave the original untouched.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    [Serializable]
    public class ArrayOfExcelSortItem
        : MLDataCollectionBase<ExcelSortItem>
    {
        /// <summary>
        /// Clone
        /// </summary>
        public override object Clone()
        {
            ArrayOfExcelSortItem oArray = new ArrayOfExcelSortItem();

            foreach (ExcelSortItem oItem in this)
            {
                oArray.Add(oItem.Clone() as ExcelSortItem);
            }

            return oArray;
        }
    }
}
