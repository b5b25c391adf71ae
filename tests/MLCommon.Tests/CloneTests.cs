using TELRIVIA.MLV5.Common.App.Data;
using Xunit;
using ExCharData = TELRIVIA.MLV5.Common.ExChar.Data.ExChar;

namespace MLCommon.Tests
{
    /// <summary>
    /// A copy made by Clone is edited on its own: the original keeps its values.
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
    }
}
