/*
 * Translates a check-table column into the position of its item in a row and the part of that item
 * the column stands for. Both ArrayOfCheckTableDataItem.GetStringValue and SetStringValue depend
 * on this mapping.
 */
using System;

namespace TELRIVIA.MLV5.Common.CheckTable
{
    public static class Library
    {
        /// <summary>
        /// Two independent switches on the same column: the first chooses the set from the digit in
        /// the column name, and the second chooses the part from its prefix. For example, Range3
        /// gives Set3 from the first switch and Range from the second. Any column outside the
        /// fifteen listed throws InvalidOperationException.
        /// </summary>
        public static void GetColumnIndex(EnumCheckTableDataColumn Column, out EnumArrayOfCheckTableDataItemIndex Index, out EnumCheckTableDataColumnType ColumnType)
        {
            // Out parameters must be assigned before any path leaves the method, so these defaults
            // are set first. The switches below overwrite both on every path that returns.
            Index = EnumArrayOfCheckTableDataItemIndex.Set1;
            ColumnType = EnumCheckTableDataColumnType.Value;
            switch (Column)
            {
            case EnumCheckTableDataColumn.Value1:
            case EnumCheckTableDataColumn.Range1:
            case EnumCheckTableDataColumn.Condition1:
                Index = EnumArrayOfCheckTableDataItemIndex.Set1;
                break;
            case EnumCheckTableDataColumn.Value2:
            case EnumCheckTableDataColumn.Range2:
            case EnumCheckTableDataColumn.Condition2:
                Index = EnumArrayOfCheckTableDataItemIndex.Set2;
                break;
            case EnumCheckTableDataColumn.Value3:
            case EnumCheckTableDataColumn.Range3:
            case EnumCheckTableDataColumn.Condition3:
                Index = EnumArrayOfCheckTableDataItemIndex.Set3;
                break;
            case EnumCheckTableDataColumn.Value4:
            case EnumCheckTableDataColumn.Range4:
            case EnumCheckTableDataColumn.Condition4:
                Index = EnumArrayOfCheckTableDataItemIndex.Set4;
                break;
            case EnumCheckTableDataColumn.Value5:
            case EnumCheckTableDataColumn.Range5:
            case EnumCheckTableDataColumn.Condition5:
                Index = EnumArrayOfCheckTableDataItemIndex.Set5;
                break;
            default:
                throw new InvalidOperationException();
            }

            // A new column added to the enum must be listed in both switches, or it falls to
            // default and throws.
            switch (Column)
            {
            case EnumCheckTableDataColumn.Value1:
            case EnumCheckTableDataColumn.Value2:
            case EnumCheckTableDataColumn.Value3:
            case EnumCheckTableDataColumn.Value4:
            case EnumCheckTableDataColumn.Value5:
                ColumnType = EnumCheckTableDataColumnType.Value;
                break;
            case EnumCheckTableDataColumn.Range1:
            case EnumCheckTableDataColumn.Range2:
            case EnumCheckTableDataColumn.Range3:
            case EnumCheckTableDataColumn.Range4:
            case EnumCheckTableDataColumn.Range5:
                ColumnType = EnumCheckTableDataColumnType.Range;
                break;
            case EnumCheckTableDataColumn.Condition1:
            case EnumCheckTableDataColumn.Condition2:
            case EnumCheckTableDataColumn.Condition3:
            case EnumCheckTableDataColumn.Condition4:
            case EnumCheckTableDataColumn.Condition5:
                ColumnType = EnumCheckTableDataColumnType.Condition;
                break;
            default:
                throw new InvalidOperationException();
            }
        }
    }
}
