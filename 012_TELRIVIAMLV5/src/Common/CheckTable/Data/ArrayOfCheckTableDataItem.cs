/*
 * Stores one row of a check table as a list of CheckTableDataItem, one item per condition set, and
 * reads or writes single cells as text. GetStringValue and SetStringValue first ask
 * Library.GetColumnIndex which item and which part a column names: value, range or condition. They
 * then read or write that part. Conditions are converted between the enum and its display string
 * through DisplayStringAttributeCheckTable. Clone adds a Clone of each item to a new collection.
 */
using System;
using System.Linq;

namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
    [Serializable()]
    public class ArrayOfCheckTableDataItem : MLDataCollectionBase<CheckTableDataItem>
    {
        public override object Clone()
        {
            Data.ArrayOfCheckTableDataItem oArrayOfCheckTableDataItem = new ArrayOfCheckTableDataItem();
            foreach (CheckTableDataItem oCheckTableDataItem in this)
            {
                oArrayOfCheckTableDataItem.Add(oCheckTableDataItem.Clone() as Data.CheckTableDataItem);
            }
            return oArrayOfCheckTableDataItem;
        }

        /// <summary>
        /// Builds a row of five empty items, one for each of the five sets that GetColumnIndex can
        /// return. Rows built here can take any column, as long as each set index casts to a
        /// position below five.
        /// </summary>
        public static ArrayOfCheckTableDataItem Create()
        {
            Data.ArrayOfCheckTableDataItem oArrayOfCheckTableDataItem = new ArrayOfCheckTableDataItem()
            {
                new Data.CheckTableDataItem(),
                new CheckTableDataItem(),
                new CheckTableDataItem(),
                new CheckTableDataItem(),
                new CheckTableDataItem()
            };
            return oArrayOfCheckTableDataItem;
        }

        /// <summary>
        /// The column is split into an item position and a part. For example, Condition2 maps to
        /// Set2 and the Condition kind, so the Condition of the item at that position is returned
        /// as its display string. Value and Range are returned as stored.
        /// </summary>
        public string GetStringValue(EnumCheckTableDataColumn Column)
        {
            EnumArrayOfCheckTableDataItemIndex Index;
            EnumCheckTableDataColumnType ColumnType;
            Library.GetColumnIndex(Column, out Index, out ColumnType);

            // Throws InvalidOperationException when the row has no items or has too few items for
            // the index. The null check below throws the same exception when the item at that
            // position is null.
            if (this.Items == null || this.Items.Count() <= (int)Index)
            {
                throw new InvalidOperationException();
            }
            CheckTableDataItem oCheckTableDataItem = this.Items[(int)Index];
            if (oCheckTableDataItem == null)
            {
                throw new InvalidOperationException();
            }
            switch (ColumnType)
            {
                case EnumCheckTableDataColumnType.Value:
                    return oCheckTableDataItem.Value;
                case EnumCheckTableDataColumnType.Range:
                    return oCheckTableDataItem.Range;
                case EnumCheckTableDataColumnType.Condition:
                    return DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableCondition), oCheckTableDataItem.Condition);
                default:
                    throw new InvalidOperationException();
            }
        }
        /// <summary>
        /// Works like GetStringValue in reverse. For the Condition kind, the text is turned back
        /// into an EnumCheckTableCondition through the display-string lookup before it is stored.
        /// Value and Range take the text as given.
        /// </summary>
        public void SetStringValue(EnumCheckTableDataColumn Column, string Value)
        {
            EnumArrayOfCheckTableDataItemIndex Index;
            EnumCheckTableDataColumnType ColumnType;
            Library.GetColumnIndex(Column, out Index, out ColumnType);

            if (this.Items == null || this.Items.Count() <= (int)Index)
            {
                throw new InvalidOperationException();
            }
            CheckTableDataItem oCheckTableDataItem = this.Items[(int)Index];
            if (oCheckTableDataItem == null)
            {
                throw new InvalidOperationException();
            }
            switch (ColumnType)
            {
                case EnumCheckTableDataColumnType.Value:
                    oCheckTableDataItem.Value = Value;
                    break;
                case EnumCheckTableDataColumnType.Range:
                    oCheckTableDataItem.Range = Value;
                    break;
                case EnumCheckTableDataColumnType.Condition:
                    oCheckTableDataItem.Condition = (EnumCheckTableCondition)DisplayStringAttributeCheckTable.GetEnumValue(typeof(EnumCheckTableCondition), Value);
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
    }

}
