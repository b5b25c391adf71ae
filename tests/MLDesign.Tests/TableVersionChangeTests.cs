using System.Runtime.Serialization;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using Xunit;
using DesignManager = TELRIVIA.MLV5.MLDesign.Manager;
using EditManager = TELRIVIA.MLV5.MLDesign.Edit.Manager;
using TableManager = TELRIVIA.MLV5.MLDesign.Table.Manager;

namespace MLDesign.Tests
{
    /// <summary>
    /// A change of file format or output version in File info runs Table.Manager.ChangeTableTypeToMLTableCompatible:
    /// the Excel tables, which older files cannot hold, become ML tables in one undo step, and the other types stay.
    /// </summary>
    [Collection("Managers")]
    public class TableVersionChangeTests : NewFileManagers
    {
        [Fact]
        public void VersionChangeTurnsExcelTablesIntoMLTables()
        {
            var file = OpenNewFile(EnumFileType.GlobalTable);
            file.Tables.Add(new Table { Name = "Sheet", Type = EnumTableType.Excel });
            file.Tables.Add(new Table { Name = "Db", Type = EnumTableType.Odbc });
            var edit = new EditManager();
            typeof(DesignManager).GetField("m_oEdit", Private).SetValue(typeof(DesignManager).GetField("m_oInstance", PrivateStatic).GetValue(null), edit);

            ((TableManager)FormatterServices.GetUninitializedObject(typeof(TableManager))).ChangeTableTypeToMLTableCompatible();

            Assert.Equal(new[] { EnumTableType.ML, EnumTableType.Odbc }, new[] { file.Tables[0].Type, file.Tables[1].Type });
            Assert.Single(edit.UndoPulldown);
        }
    }
}
