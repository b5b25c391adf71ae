/*
 * Turns a check table grid column, one of fifteen listed Value, Range and Condition columns
 * numbered 1 to 5, into the item set within a row and the kind of field in that item. Two separate
 * switches work out the two outputs from the same column. A column not among the fifteen throws
 * InvalidOperationException in the first switch, so the second switch never runs for it.
 */
using System;

using TELRIVIA.MLV5.Common.CheckTable.Data;

namespace TELRIVIA.MLV5.Common.CheckTable
{
    public static class Library
    {
        #region Public Methodss

        public static void GetColumnIndex(EnumCheckTableDataColumn Column, out EnumArrayOfCheckTableDataItemIndex Index, out EnumCheckTableDataColumnType ColumnType)
        {
            // Both outputs get defaults before the switches. Every listed column overwrites them
            // and an unlisted one throws, so a caller never receives these defaults on return.
            Index = EnumArrayOfCheckTableDataItemIndex.Set1;
            ColumnType = EnumCheckTableDataColumnType.Value;

            #region Tableの行を確定する

            // Picks the set from the column's number: Range3, for example, gives Set3.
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

            #endregion

            #region Tableの列を確定する
            // Picks the field kind from the column's prefix: Range3 gives Range, completing the
            // result (Set3, Range). The three kinds match the Value, Range and Condition
            // properties that CheckTable.SearchCheckTable reads from each item.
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

            #endregion
        }

        #endregion
    }
}
