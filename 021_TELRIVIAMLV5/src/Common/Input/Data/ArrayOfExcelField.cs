/*
 * Keeps the list of ExcelField entries, copies it item by item, and looks up the field name mapped
 * to an object ID.
 */
using System;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    [Serializable]
    public class ArrayOfExcelField
        : MLDataCollectionBase<ExcelField>
    {
        /// <summary>
        /// Clone
        /// </summary>
        public override object Clone()
        {
            ArrayOfExcelField oArray = new ArrayOfExcelField();

            foreach (ExcelField oItem in this)
            {
                oArray.Add(oItem.Clone() as ExcelField);
            }

            return oArray;
        }

        /// <summary>
        /// Get FieldName
        /// </summary>
        public string GetFieldName(string sObjectID)
        {
            // Returns the FieldName of the first entry, in list order, whose ObjectID equals
            // sObjectID, or null when none matches.
            return this.Where(oItem => oItem.ObjectID.Equals(sObjectID))
                .Select(oItem => oItem.FieldName).FirstOrDefault();
        }
    }
}
