/*
 * Holds a list of ExcelConditionItem objects and copies it so that the copy owns its own cloned
 * items rather than sharing them with the original.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    [Serializable]
    public class ArrayOfExcelConditionItem
        : MLDataCollectionBase<ExcelConditionItem>
    {
        /// <summary>
        /// Clone
        /// </summary>
        public override object Clone()
        {
            ArrayOfExcelConditionItem oArray = new ArrayOfExcelConditionItem();

            foreach (ExcelConditionItem oItem in this)
            {
                oArray.Add(oItem.Clone() as ExcelConditionItem);
            }

            return oArray;
        }
    }
}
