namespace TELRIVIA.MLV5.Common.Input.Data
{
    using System;
    using System.Linq;

    [Serializable()]
    public class ArrayOfExcelField : MLDataCollectionBase<ExcelField>
    {
        /// <summary>Clone</summary>
        /// <remarks>2025.04.21</remarks>
        public override object Clone()
        {
            // Deep copy: each field is cloned into a fresh collection, so the copy shares no
            // ExcelField instances with this one.
            ArrayOfExcelField oItems = new ArrayOfExcelField();
            foreach(ExcelField oItem in this)
            {
                oItems.Add(oItem.Clone() as ExcelField);
            }
            return oItems;
        }

        /// <summary>Field Name 가져오기</summary>
        /// <param name="sObjectID">Object ID</param>
        /// <returns>Field Name</returns>
        /// <remarks>2025.04.21</remarks>
        public string GetFieldName(string sObjectID)
        {
            // Returns the name of the first field whose ObjectID matches, or null when none
            // matches; duplicate IDs resolve to the earliest entry.
            return this.Where(oItem => string.Equals(oItem.ObjectID, sObjectID))
                .Select(oItem => oItem.FieldName).FirstOrDefault();
        }
    }
}
