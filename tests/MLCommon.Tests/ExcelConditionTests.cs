using System.Data;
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
    }
}
