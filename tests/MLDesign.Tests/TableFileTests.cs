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
