using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.Data.InputData;
using Xunit;
using ExCharData = TELRIVIA.MLV5.Common.ExChar.Data.ExChar;

namespace MLCommon.Tests
{
    /// <summary>
    /// A copy made by Clone is edited on its own: the original keeps its values. Input data and ODBC settings
    /// are cloned before they are edited (the ODBC dialog works on a copy that is taken over only on OK).
    /// </summary>
    public class CloneTests
    {
        [Fact]
        public void EditingTheCopysProxyLeavesTheOriginal()
        {
            var original = new ServerConnectionSettings();
            ((ServerConnectionSettings)original.Clone()).ProxyInfoSettings.ProxyAddress = "proxy.example";

            Assert.Equal(string.Empty, original.ProxyInfoSettings.ProxyAddress);
        }

        [Fact]
        public void EditingADotOfTheCopyLeavesTheOriginal()
        {
            var original = new ExCharData();
            var copy = (ExCharData)original.Clone();
            copy.Dot16[0][0] = 0xFF;
            copy.Dot24[0][0] = 0xFF;

            Assert.Equal(0, original.Dot16[0][0]);
            Assert.Equal(0, original.Dot24[0][0]);
        }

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
