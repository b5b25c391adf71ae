using System.Collections.Generic;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using Xunit;

namespace MLCommon.Tests
{
    /// <summary>
    /// The query of an ODBC data source with extraction values (@S'...' for text, @D'...' for numbers) filled in
    /// from the input fields, as the data load and the test query of the SQL dialog build it.
    /// </summary>
    public class OdbcTests
    {
        [Theory]
        [InlineData("12.5", "WHERE NAME = 'O''Neil' AND QTY = 12.5")]
        [InlineData("12 pcs", "WHERE NAME = 'O''Neil' AND QTY = '12 pcs'")]
        public void ExtractionValuesBecomeLiteralsOfTheQuery(string quantity, string expected)
        {
            const string sql = "WHERE NAME = @S'Name' AND QTY = @D'Qty'";
            var items = new ArrayOfExtractionItem
            {
                new ExtractionItem { ObjectID = "N", FieldType = EnumOdbcFieldType.Char, StartPos = sql.IndexOf("@S"), EndPos = sql.IndexOf(" AND") },
                new ExtractionItem { ObjectID = "Q", FieldType = EnumOdbcFieldType.Numeric, StartPos = sql.IndexOf("@D"), EndPos = sql.Length },
            };
            var values = new SortedList<string, string> { { "N", "O'Neil" }, { "Q", quantity } };

            Assert.Equal(expected, Library.CreateInputDataSQL(sql, items, values));
        }

        // A field whose object ID was never set (null) is passed over, not dereferenced.
        [Fact]
        public void FieldNameLookupSkipsAFieldWithoutObjectID()
        {
            var fields = new ArrayOfOdbcField { new OdbcField(), OdbcField.Create("Q", "QTY") };
            Assert.Equal("QTY", fields.GetFieldName("Q"));
        }
    }
}
