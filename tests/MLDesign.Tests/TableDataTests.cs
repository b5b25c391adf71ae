using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Table.Data;
using Xunit;

namespace MLDesign.Tests
{
    /// <summary>
    /// The table panel's row and column counts (Table.Data.TableData) keep the table's merge flags, one a cell row by
    /// row, in step: added columns leave each flag on its cell, and rows or columns taken away take their flags along.
    /// </summary>
    public class TableDataTests
    {
        [Theory]
        [InlineData(3, 2, 3, 3)]
        [InlineData(3, 2, 1, 2)]
        [InlineData(3, 3, 3, 1)]
        public void MergeFlagsStayOnTheirCellsWhenTheCountsChange(int rows, int columns, int newRows, int newColumns)
        {
            var table = new Table { RowCount = rows, ColumnCount = columns };
            for (int i = 1; i < rows; i++) table.VerticalLocation.Add(i);
            for (int i = 1; i < columns; i++) table.HorizontalLocation.Add(i);
            for (int i = 0; i < rows * columns; i++)
            {
                // The second column's cells are merged to the right, the first column's down.
                table.RightCombine.Add(i % columns == 1);
                table.LowerCombin.Add(i % columns == 0);
            }
            var data = new TableData(table);

            data.DataRowCount = newRows;
            data.DataColumnCount = newColumns;

            Assert.Equal(newRows * newColumns, table.RightCombine.Count);
            Assert.Equal(newRows * newColumns, table.LowerCombin.Count);
            for (int row = 1; row <= newRows; row++)
                for (int column = 1; column <= newColumns; column++)
                {
                    Assert.Equal(column == 2, table.GetRightCombine(row, column));
                    Assert.Equal(column == 1, table.GetLowerCombine(row, column));
                }
        }
    }
}
