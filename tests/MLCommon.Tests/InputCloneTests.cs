using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.Data.InputData;
using Xunit;

namespace MLCommon.Tests
{
    /// <summary>
    /// Input data and ODBC settings are cloned before they are edited (the ODBC dialog works on a copy that is
    /// taken over only on OK), so an edit of the copy must leave the source as it was.
    /// </summary>
    public class InputCloneTests
    {
        [Fact]
        public void EditingACloneOfInputDataLeavesTheSourcePagesAlone()
        {
            var source = new InputData();
            source.FieldInofs.Add("H", new FieldInfo { IsRow = false, FieldIndex = 0 });
            source.Pages.Add(PageInfo.CreateNewPageInfo(1, 0));
            source.SetHeaderValue(0, "H", "old");

            ((InputData)source.Clone()).SetHeaderValue(0, "H", "new");

            Assert.Equal("old", source.GetHeaderValue(0, "H"));
        }

        [Fact]
        public void EditingTheSortItemsOfACloneOfOdbcSettingsLeavesTheSourceAlone()
        {
            var source = new OdbcSettings();
            source.OdbcSortItems.Add(new OdbcSortItem { FieldName = "CODE" });

            var copy = (OdbcSettings)source.Clone();
            copy.OdbcSortItems[0].FieldName = "NAME";
            copy.OdbcSortItems.Add(new OdbcSortItem());

            Assert.Equal("CODE", Assert.Single(source.OdbcSortItems).FieldName);
        }
    }
}
