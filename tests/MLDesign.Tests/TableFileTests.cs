using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using Xunit;
using TableManager = TELRIVIA.MLV5.MLDesign.Table.Manager;

namespace MLDesign.Tests
{
    /// <summary>
    /// A table that takes its rows from a file. The table dialog's Excel link (SetTable with "show data") reads the
    /// chosen sheet with LibExcelReader.GetDataTable, its first row naming the columns, and turns each sheet row into
    /// a table row through Table.Manager.GetTableItemFromDataTable with the columns the field settings tie to the
    /// conversion value and the values. The dialog's text-file import (SetTable.LoadTextFile) runs on the dialog
    /// itself, a WPF window that Mono cannot allocate, so the Excel link is the file import reached here.
    /// </summary>
    public class TableFileTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "MLDesign.Tests." + Guid.NewGuid().ToString("N") + ".xlsx");

        public void Dispose() => File.Delete(path);

        [Fact]
        public void ExcelSheetRowsBecomeTheTableRows()
        {
            WriteWorkbook("Prices", new[] { "Code", "Name", "Price" }, new[] { "A1", "Apple", "120" }, new[] { "B2", "Banana", "80" });
            var fields = new ArrayOfExcelFieldItem
            {
                new ExcelFieldItem { Number = EnumTableFieldNumber.ConversionValue, FieldName = "Code" },
                new ExcelFieldItem { Number = EnumTableFieldNumber.ValueA, FieldName = "Name" },
                new ExcelFieldItem { Number = EnumTableFieldNumber.ValueB, FieldName = "Price" },
            };
            var manager = (TableManager)FormatterServices.GetUninitializedObject(typeof(TableManager));

            DataTable sheet = LibExcelReader.GetDataTable(path, "prices", true);
            var rows = Enumerable.Range(0, sheet.Rows.Count).Select(i =>
            {
                manager.GetTableItemFromDataTable(sheet, i, fields, out TableItem row);
                return row;
            }).ToList();

            Assert.Equal(2, rows.Count);
            Assert.Equal(new[] { "A1", "Apple", "120" }, new[] { rows[0].ConversionValue, rows[0].Values[0], rows[0].Values[1] });
            Assert.Equal(new[] { "B2", "Banana", "80" }, new[] { rows[1].ConversionValue, rows[1].Values[0], rows[1].Values[1] });
            Assert.Throws<ExcelTableNotFoundException>(() => LibExcelReader.GetDataTable(path, "Stock", true));
        }

        /// <summary>
        /// Export to text and import back (SetTable's Export and Import: SaveTextFile and LoadTextFile). SetTable is a
        /// WPF window, and Mono cannot even load its type (Visual's field of type UncommonField is missing from Mono's
        /// WindowsBase), so the rows are written and read here as its ToStringTableItem and ParseTableItem do: the
        /// table's columns in EnumTableDataColumn order, only those ColumnSelection shows, through TableItem's
        /// GetStringValue/SetStringValue, LibString.MakeSeparatorText and CustomStreamReader.
        /// </summary>
        [Fact]
        public void TableRowsExportedAsTextComeBackInTheirColumns()
        {
            var table = new Table { Type = EnumTableType.ML };
            var row = new TableItem { ConversionValue = "4901", ConversionRange = "4999" };
            for (int i = 0; i < row.Values.Length; i++)
                row.Values[i] = "v" + i + ",\"q\"";
            foreach (EnumTableDataColumn column in Enum.GetValues(typeof(EnumTableDataColumn)))
                table.ColumnSelection.SetColumnVisibility(column, column != EnumTableDataColumn.ValueC);
            var columns = Enum.GetValues(typeof(EnumTableDataColumn)).Cast<EnumTableDataColumn>()
                .Where(c => table.ColumnSelection.GetColumnVisibility(c)).ToList();

            File.WriteAllLines(path, new[] { "header", LibString.MakeSeparatorText(columns.Select(c => row.GetStringValue(c)).ToList(), ',', '"', true, false) });
            var read = new TableItem();
            using (var reader = new CustomStreamReader(path, Encoding.UTF8) { DelimiteredCharacter = ',', QuotedCharacter = '"', HasFieldsEnclosedInQuotes = true, TrimWhiteSpace = false })
            {
                reader.ReadFields();
                string[] fields = reader.ReadFields();
                for (int i = 0; i < columns.Count && i < fields.Length; i++)
                    read.SetStringValue(columns[i], fields[i]);
            }

            Assert.Equal(12, columns.Count);
            Assert.All(columns, c => Assert.Equal(row.GetStringValue(c), read.GetStringValue(c)));
            Assert.Equal(string.Empty, read.GetStringValue(EnumTableDataColumn.ValueC));
        }

        /// <summary>Writes the plainest .xlsx: one sheet of inline-string cells.</summary>
        private void WriteWorkbook(string sheetName, params string[][] cells)
        {
            const string Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            var sheet = new StringBuilder("<worksheet xmlns=\"" + Main + "\"><sheetData>");
            for (int r = 0; r < cells.Length; r++)
            {
                sheet.Append("<row r=\"" + (r + 1) + "\">");
                for (int c = 0; c < cells[r].Length; c++)
                    sheet.Append("<c r=\"" + (char)('A' + c) + (r + 1) + "\" t=\"inlineStr\"><is><t>" + cells[r][c] + "</t></is></c>");
                sheet.Append("</row>");
            }
            sheet.Append("</sheetData></worksheet>");

            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Add(zip, "xl/workbook.xml", "<workbook xmlns=\"" + Main + "\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"" + sheetName + "\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                Add(zip, "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                Add(zip, "xl/worksheets/sheet1.xml", sheet.ToString());
            }
        }

        private static void Add(ZipArchive zip, string name, string text)
        {
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                writer.Write(text);
        }
    }
}
