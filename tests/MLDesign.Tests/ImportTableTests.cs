using System.Runtime.Serialization;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using Table = TELRIVIA.MLV5.Common.Table.Data.Table;
using TELRIVIA.MLV5.MLDesign.Design;
using Xunit;
using CommonManager = TELRIVIA.MLV5.Manager;
using VariableManager = TELRIVIA.MLV5.MLDesign.Variable.Manager;

namespace MLDesign.Tests
{
    /// <summary>
    /// Importing variables that convert through a global table (Variable.Manager.ImportChangeTarget and
    /// ImportVariable): each global table is registered once in ArrayOfImportTableInfo with the global file it
    /// came from, and a variable's table reference is turned to the local copy found by GetLocalName for its
    /// (table name, global file) key. Table names are only distinct within one global file. Importing (SetImportResult)
    /// turns a one-byte graphic input, which cannot be copied, into Alphabet and keeps the other graphic types.
    /// </summary>
    [Collection("Managers")]
    public class ImportTableTests : NewFileManagers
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

        [Theory]
        [InlineData(EnumGraphicType.ShiftJIS1Byte, EnumGraphicType.Alphabet)]
        [InlineData(EnumGraphicType.Katakana, EnumGraphicType.Katakana)]
        public void ImportedOneByteGraphicInputBecomesAlphabet(EnumGraphicType eImported, EnumGraphicType eExpected)
        {
            typeof(CommonManager).GetField("m_oInstance", PrivateStatic).SetValue(null, FormatterServices.GetUninitializedObject(typeof(CommonManager)));
            var local = new VariableItem(EnumVariableType.Input) { Number = new VariableNumber { Number = 1 }, Name = "Pic" };
            local.InputSettings.InputType = EnumVariableInputType.Graphic;
            local.InputSettings.GraphicType = eImported;
            var info = new ImportInformation();
            info.ImportVariableInfos.Add(new ImportVariableInfo { Local = local, Global = local });

            ((VariableManager)FormatterServices.GetUninitializedObject(typeof(VariableManager))).SetImportResult(info);

            Assert.Equal(eExpected, local.InputSettings.GraphicType);
        }
    }
}
