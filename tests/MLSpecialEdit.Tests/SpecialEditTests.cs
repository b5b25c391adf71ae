using TELRIVIA.MLV5;
using Xunit;

namespace MLSpecialEdit.Tests
{
    /// <summary>
    /// Each special edit runs as a variable names it (library MLSpecialEdit.dll and a class), through MLCommon's
    /// SpecialEdit loader, which loads the library beside MLCommon.dll in a domain of its own.
    /// </summary>
    public class SpecialEditTests
    {
        [Theory]
        [InlineData("EditSpecial01", "01050", "", "1A05 ")]
        [InlineData("EditSpecial20", "00120", "", "021  ")]
        [InlineData("EditSpecial93", "2500", "3", "7   ")]
        [InlineData("EditSpecial94", "2000", "15x2", "06  ")]
        public void EditRunsThroughTheLoader(string sClass, string sTarget, string sArgument, string sExpected)
        {
            var eResult = SpecialEdit.Run(sTarget, "MLSpecialEdit.dll", "TELRIVIA.MLV5.SpecialEdit." + sClass, sArgument, out string sEditValue, out string sException);

            Assert.Equal(string.Empty, sException);
            Assert.Equal(EnumSpecialEditResult.OK, eResult);
            Assert.Equal(sExpected, sEditValue);
        }

        [Fact]
        public void ClassThatDoesNotExistIsReportedAsNotLoaded()
        {
            var eRun = SpecialEdit.Run("123", "MLSpecialEdit.dll", "TELRIVIA.MLV5.SpecialEdit.EditSpecial99", "", out string sEditValue, out _);
            var eValidate = SpecialEdit.Validate("MLSpecialEdit.dll", "TELRIVIA.MLV5.SpecialEdit.EditSpecial99", out _);

            Assert.Equal(EnumSpecialEditResult.LoadFailed, eRun);
            Assert.Equal("123", sEditValue);
            Assert.Equal(EnumSpecialEditResult.LoadFailed, eValidate);
        }
    }
}
