/*
 * Keeps an ordered list of sort rows that can be edited. Create turns each ExcelSortItem into an
 * EditSortItemExcel and fills ItemName by passing the ObjectID to oObjects.GetName. Clone returns
 * a separate list of copied rows.
 */
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    public class ArrayOfEditSortItemExcel : MLDataCollectionBase<EditSortItemExcel>
    {
        #region Method

        /// <summary>
        /// Each row is copied by EditSortItemExcel.Clone, so edits made to the clone do not reach
        /// the original rows.
        /// </summary>
        public override object Clone()
        {
            ArrayOfEditSortItemExcel oItems = new ArrayOfEditSortItemExcel();

            foreach (EditSortItemExcel oItem in this)
            {
                oItems.Add(oItem.Clone() as EditSortItemExcel);
            }

            return oItems;
        }

        /// <summary>
        /// Each source sort item gives one row, in the same order. Field name, field type, sort
        /// order and ObjectID are copied over.
        /// </summary>
        public static ArrayOfEditSortItemExcel Create(ArrayOfExcelSortItem oSortItems, ArrayOfInputObject oObjects)
        {
            ArrayOfEditSortItemExcel oEditSortItemExcels = new ArrayOfEditSortItemExcel();

            foreach (ExcelSortItem oSortItem in oSortItems)
            {
                EditSortItemExcel oEditSortItemExcel = new EditSortItemExcel();

                oEditSortItemExcel.FieldName = oSortItem.FieldName;
                oEditSortItemExcel.FieldType = oSortItem.FieldType;
                oEditSortItemExcel.SortOrderType = oSortItem.SortOrderType;
                oEditSortItemExcel.ObjectID = oSortItem.ObjectID;
                // The display name comes from the object list, not from the sort item.
                oEditSortItemExcel.ItemName = oObjects.GetName(oSortItem.ObjectID);

                oEditSortItemExcels.Add(oEditSortItemExcel);
            }

            return oEditSortItemExcels;
        }

        #endregion
    }
}
