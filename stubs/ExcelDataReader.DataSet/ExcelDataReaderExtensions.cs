// Stand-in for ExcelDataReader.DataSet (not served here): the AsDataSet extension, built on the
// reader of the served ExcelDataReader package.
using System.Data;

namespace ExcelDataReader
{
    public static class ExcelDataReaderExtensions
    {
        /// <summary>Reads the workbook from the reader's current sheet on into a DataSet: one table
        /// a sheet, named after the sheet, with object columns Column0, Column1, ... and every row
        /// as data (no header row).</summary>
        public static DataSet AsDataSet(this IExcelDataReader self)
        {
            var oDataSet = new DataSet();
            do
            {
                var oTable = new DataTable(self.Name);
                while (self.Read())
                {
                    // Columns are added as the rows show them, since FieldCount is read row by row.
                    while (oTable.Columns.Count < self.FieldCount)
                    {
                        oTable.Columns.Add("Column" + oTable.Columns.Count, typeof(object));
                    }

                    object[] oValues = new object[oTable.Columns.Count];
                    for (int i = 0; i < self.FieldCount; i++)
                    {
                        oValues[i] = self.GetValue(i);
                    }

                    oTable.Rows.Add(oValues);
                }

                oDataSet.Tables.Add(oTable);
            }
            while (self.NextResult());

            oDataSet.AcceptChanges();
            return oDataSet;
        }
    }
}
