using TELRIVIA.MLV5.Common.Design.Data;
using Table = TELRIVIA.MLV5.Common.Table.Data.Table;
using TELRIVIA.MLV5.MLDesign.Design;
using Xunit;

namespace MLDesign.Tests
{
    /// <summary>
    /// Importing variables that convert through a global table (Variable.Manager.ImportChangeTarget and
    /// ImportVariable): each global table is registered once in ArrayOfImportTableInfo with the global file it
    /// came from, and a variable's table reference is turned to the local copy found by GetLocalName for its
    /// (table name, global file) key. Table names are only distinct within one global file.
    /// </summary>
    public class ImportTableTests
    {
        [Fact]
        public void ImportedGlobalTableIsFoundByItsNameAndGlobalFile()
        {
            var global = new Table { Name = "Prices" };
            var otherFileTable = new Table { Name = "Prices" };
            var infos = new ArrayOfImportTableInfo();

            Assert.False(infos.HasGlobal(global));
            infos.Add(new ImportTableInfo(new Table { Name = "Prices_1" }, global, @"C:\Global\A.mlglt"));
            infos.Add(new ImportTableInfo(new Table { Name = "Prices_2" }, otherFileTable, @"C:\Global\B.mlglt"));

            Assert.True(infos.HasGlobal(global));
            Assert.Equal("Prices_1", infos.GetLocalName(new GlobalTableKey("Prices", @"C:\Global\A.mlglt")));
            Assert.Equal("Prices_2", infos.GetLocalName(new GlobalTableKey("Prices", @"C:\Global\B.mlglt")));
            Assert.Null(infos.GetLocalName(new GlobalTableKey("Prices", @"C:\Global\C.mlglt")));
            Assert.Equal("Prices_1", infos.GetLocal(global).Name);
        }
    }
}
