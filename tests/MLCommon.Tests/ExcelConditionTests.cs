using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using Xunit;

namespace MLCommon.Tests
{
    /// <summary>
    /// Printing the records of an Excel sheet chosen by conditions: the input manager reads the sheet into a
    /// DataTable and selects its rows with the filter that LibExcelReader.BuildFilterExpression makes of the conditions.
    /// </summary>
    public class ExcelConditionTests
    {
        [Fact]
        public void AConditionWithoutAFieldEndsTheFilter()
        {
            var sheet = new DataTable();
            sheet.Columns.Add("Maker");
            sheet.Rows.Add("ABC");
            sheet.Rows.Add("XYZ");
            var conditions = new ArrayOfExcelConditionItem
            {
                new ExcelConditionItem { FieldName = "Maker", CompareTarget = EnumExcelCompareTarget.Fixed, FixedData = "ABC" },
                new ExcelConditionItem(),
            };

            string filter = LibExcelReader.BuildFilterExpression(conditions, EnumExcelConditionType.OR, null, null, null, null).ToString();

            Assert.Equal("Maker = 'ABC'", filter);
            Assert.Single(sheet.Select(filter));
        }

        [Fact]
        public void TwoHeadersOfTheSameNameKeepTheirOwnCells()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            const string Cells = "<row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>Name</t></is></c><c r=\"B1\" t=\"inlineStr\"><is><t>Name</t></is></c></row>"
                + "<row r=\"2\"><c r=\"A2\" t=\"inlineStr\"><is><t>Apple</t></is></c><c r=\"B2\" t=\"inlineStr\"><is><t>Banana</t></is></c></row>";
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Add(zip, "xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Items\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                Add(zip, "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                Add(zip, "xl/worksheets/sheet1.xml", "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" + Cells + "</sheetData></worksheet>");
            }
            try
            {
                DataTable sheet = LibExcelReader.GetDataTable(path, "Items", true);

                var cells = sheet.Columns.Cast<DataColumn>().Where(c => !c.ColumnName.EndsWith(LibExcelReader.FORMAT_STRING)).Select(c => sheet.Rows[0][c]);
                Assert.Equal(new object[] { "Apple", "Banana" }, cells);
            }
            finally
            {
                File.Delete(path);
            }
        }

        private static void Add(ZipArchive zip, string name, string text)
        {
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                writer.Write(text);
        }
    }
}
