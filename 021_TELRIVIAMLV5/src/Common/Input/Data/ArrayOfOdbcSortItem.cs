/*
 * Holds the OdbcSortItem list and produces a copy whose items are clones, so edits to the copy's
 * items leave the original untouched.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    [Serializable]
    public class ArrayOfOdbcSortItem
        : MLDataCollectionBase<OdbcSortItem>
    {
        /// <summary>
        /// Clone
        /// </summary>
        public override object Clone()
        {
            ArrayOfOdbcSortItem oArray = new ArrayOfOdbcSortItem();

            foreach (OdbcSortItem oItem in this)
            {
                oArray.Add(oItem.Clone() as OdbcSortItem);
            }

            return oArray;
        }
    }
}
