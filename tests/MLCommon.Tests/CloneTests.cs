using TELRIVIA.MLV5.Common.App.Data;
using Xunit;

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
    }
}
