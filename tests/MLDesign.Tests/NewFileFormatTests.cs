using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File.Data;
using Xunit;
using FileManagerBase = TELRIVIA.MLV5.Common.File.ManagerBase;

namespace MLDesign.Tests
{
    /// <summary>
    /// A new file takes its file format from the option's default layout. A new layout's input settings reach WPF
    /// colours, so the file is made as CreateGlobal makes it.
    /// </summary>
    [Collection("Managers")]
    public class NewFileFormatTests : NewFileManagers
    {
        [Fact]
        public void NewFileIsAnMLV6FileThatTheMLV6RulesHoldFor()
        {
            var global = OpenNewFile(EnumFileType.Global);

            Assert.Equal(EnumMLFileFormat.MLV6, global.FileInfoSettings.FileFormat);
            Assert.Equal("MLV6", global.CreatorProductName);
            Assert.Equal(MLFile.ApplicationFileVersionMLV6, global.MLFileVersion);
            Assert.True(FileManagerBase.IsMLFileVersionAtLeast(global, 1, EnumMLFileFormat.MLV6));
            Assert.True(global.ShouldSerializeMLFileVersion());
        }
    }
}
