using System.Runtime.Serialization;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using Table = TELRIVIA.MLV5.Common.Table.Data.Table;
using TELRIVIA.MLV5.MLDesign.Design;
using Xunit;
using CommonManager = TELRIVIA.MLV5.Manager;
using DesignManager = TELRIVIA.MLV5.MLDesign.Manager;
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

        [Fact]
        public void SameNamedTablesFromTwoGlobalFilesGetDistinctLocalNames()
        {
            OpenNewFile(EnumFileType.Global);
            object design = typeof(DesignManager).GetField("m_oInstance", PrivateStatic).GetValue(null);
            void SetManager(string sField, System.Type oType, string sList, object oList)
            {
                object oManager = FormatterServices.GetUninitializedObject(oType);
                if (sList != null) oType.GetField(sList, Private).SetValue(oManager, oList);
                typeof(DesignManager).GetField(sField, Private).SetValue(design, oManager);
            }
            SetManager("m_oVariable", typeof(VariableManager), "m_oVariables", new ArrayOfVariable());
            SetManager("m_oGraphic", typeof(TELRIVIA.MLV5.MLDesign.Graphic.Manager), "m_oGraphicList", new ArrayOfGraphic());
            SetManager("m_oTable", typeof(TELRIVIA.MLV5.MLDesign.Table.Manager), "m_oTableList", new ArrayOfTable());
            SetManager("m_oCheckTable", typeof(TELRIVIA.MLV5.MLDesign.CheckTable.Manager), "m_oCheckTableList", new ArrayOfCheckTable());
            SetManager("m_oDesign", typeof(TELRIVIA.MLV5.MLDesign.Design.Manager), null, null);
            SetManager("m_oInput", typeof(TELRIVIA.MLV5.MLDesign.Input.Manager), null, null);
            var info = new ImportInformation();
            typeof(ImportInformation).GetField("m_bReady", Private).SetValue(info, true);
            info.ImportTableInfos.Add(new ImportTableInfo(null, new Table { Name = "Prices" }, @"C:\Global\A.mlglt"));
            info.ImportTableInfos.Add(new ImportTableInfo(null, new Table { Name = "Prices" }, @"C:\Global\B.mlglt"));
            info.ImportCheckTableInfos.Add(new ImportCheckTableInfo(null, new CheckTable { Name = "Codes" }, @"C:\Global\A.mlgct"));
            info.ImportCheckTableInfos.Add(new ImportCheckTableInfo(null, new CheckTable { Name = "Codes" }, @"C:\Global\B.mlgct"));

            Assert.Equal(EnumResult.OK, info.Run(new DesignObject[0], out string sError));

            Assert.NotEqual(info.ImportTableInfos[0].Local.Name, info.ImportTableInfos[1].Local.Name);
            Assert.NotEqual(info.ImportCheckTableInfos[0].Local.Name, info.ImportCheckTableInfos[1].Local.Name);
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
