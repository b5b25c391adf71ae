/*
 * Keeps an ordered list of condition rows that can be edited in the grid. Create builds the list
 * from an ArrayOfExcelConditionItem and copies each condition's settings into a new row. It fills
 * in each row's display name by passing the row's ObjectID to oObjects.GetName. Clone returns a
 * separate list of copied rows. The three query members skip null entries and report whether any
 * row matches.
 */
using System.Linq;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    public class ArrayOfEditConditionItemExcel : MLDataCollectionBase<EditConditionItemExcel>
    {
        #region Method

        /// <summary>
        /// Builds a new list in the same order, with each row copied by its own Clone. Since those
        /// copies are new objects, editing the cloned list leaves these rows unchanged.
        /// </summary>
        public override object Clone()
        {
            ArrayOfEditConditionItemExcel oItems = new ArrayOfEditConditionItemExcel();

            foreach (EditConditionItemExcel oItem in this)
            {
                oItems.Add(oItem.Clone() as EditConditionItemExcel);
            }

            return oItems;
        }

        #endregion

        #region Method

        /// <summary>
        /// Returns false for an empty list and also for a list that holds only null entries.
        /// </summary>
        public bool HasItem
        {
            get
            {
                return this.Where(oItem => oItem != null).Count() > 0;
            }
        }

        /// <summary>
        /// Uses string ==, so the match is exact and case-sensitive: "Code" does not match "code".
        /// </summary>
        public bool ContainsFieldName(string sFieldName)
        {
            return this.Where(oItem => oItem != null
                    && oItem.FieldName == sFieldName)
                .Count() > 0;
        }

        /// <summary>
        /// Only rows that compare against an input item count. A row with CompareTarget Fixed and
        /// the same ObjectID returns false.
        /// </summary>
        public bool ContainsObjectID(string sObjectID)
        {
            return this.Where(oItem => oItem != null
                    && oItem.CompareTarget == EnumExcelCompareTarget.Input
                    && oItem.ObjectID == sObjectID)
                .Count() > 0;
        }

        /// <summary>
        /// Makes exactly one row for each source condition, in source order, and sets the row's
        /// values through its property setters.
        /// </summary>
        public static ArrayOfEditConditionItemExcel Create(ArrayOfExcelConditionItem oConditionItems, ArrayOfInputObject oObjects)
        {
            ArrayOfEditConditionItemExcel oEditConditionItemExcels = new ArrayOfEditConditionItemExcel();

            foreach (ExcelConditionItem oConditionItem in oConditionItems)
            {
                EditConditionItemExcel oEditConditionItemExcel = new EditConditionItemExcel();

                oEditConditionItemExcel.FieldName = oConditionItem.FieldName;
                oEditConditionItemExcel.FieldType = oConditionItem.FieldType;
                oEditConditionItemExcel.CompareTarget = oConditionItem.CompareTarget;
                oEditConditionItemExcel.CompareType = oConditionItem.CompareType;
                oEditConditionItemExcel.FixedData = oConditionItem.FixedData;
                oEditConditionItemExcel.ObjectID = oConditionItem.ObjectID;
                // ItemName is looked up for every row, including Fixed-target rows, so the result
                // depends entirely on GetName.
                oEditConditionItemExcel.ItemName = oObjects.GetName(oConditionItem.ObjectID);

                oEditConditionItemExcels.Add(oEditConditionItemExcel);
            }

            return oEditConditionItemExcels;
        }

        #endregion
    }
}
