using System;
using System.IO;
using System.Linq;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Preset.UI.View;
using Xunit;

namespace MLPresetPrint.Tests
{
    /// <summary>
    /// MLPresetPrint loads the preset data the maintenance program saved beside each registered layout, turns
    /// each record into a reserve record of that layout, and calls a record by its key through the search view
    /// model. Its managers need WPF, which Mono lacks, so the tests go through the preset classes they use.
    /// </summary>
    public class CallByKeyTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, so tests running side by side never share a
        /// layout or the data saved beside it.
        /// </summary>
        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "MLPresetPrint.Tests." + Guid.NewGuid().ToString("N"));
        private readonly string m_sLayout;

        public CallByKeyTests()
        {
            Directory.CreateDirectory(m_sFolder);
            m_sLayout = Path.Combine(m_sFolder, "label.mllayx");
            // The layout is an empty file; only its path is used, to place the preset data beside
            // it.
            System.IO.File.WriteAllText(m_sLayout, string.Empty);
        }

        public void Dispose()
        {
            Directory.Delete(m_sFolder, true);
        }

        /// <summary>
        /// This is shared with ExportImportTests. There are three fields: the call key at index 0,
        /// the single Input field "Name" (I1) at 1, and the cut quantity at 2. The call key and cut
        /// sizes follow the limits in PresetRecordBase.
        /// </summary>
        internal static FieldSettings LayoutFieldSettings()
        {
            var oSettings = new FieldSettings();
            oSettings.FieldInformations.Add(new FieldInformation { ObjectID = string.Empty, Name = "Call key", FieldType = EnumFieldType.CallKey, FieldIndex = 0, IsVisible = true, IsEditable = true, MaxByte = PresetRecordBase.CallKeyMaxBytes });
            oSettings.FieldInformations.Add(new FieldInformation { ObjectID = "I1", Name = "Name", FieldType = EnumFieldType.Input, FieldIndex = 1, IsVisible = true, IsEditable = true, MaxByte = 20 });
            oSettings.FieldInformations.Add(new FieldInformation { ObjectID = string.Empty, Name = "Cut", FieldType = EnumFieldType.CutQuantity, FieldIndex = 2, IsVisible = true, IsEditable = true, MaxByte = PresetRecordBase.CutQuantityMaxBytes });
            return oSettings;
        }

        /// <summary>
        /// The master records as MLPresetPrint holds them after loading the data saved for the layout.
        /// </summary>
        private ArrayOfReserveRecord LoadMasterRecords()
        {
            FieldSettings oSettings = LayoutFieldSettings();
            var oRecords = new ArrayOfPresetRecord();
            // "A1" and "A10" share the prefix "A1", so exact and prefix matching return different
            // results for the same input.
            foreach (var oPair in new[] { new[] { "A1", "apple" }, new[] { "A10", "apricot" }, new[] { "B2", "banana" } })
            {
                PresetRecord oRecord = PresetRecord.Create(oSettings, EnumPresetRecordStatus.Entry);
                oRecord.CallKey = oPair[0];
                // InputValues[0] holds the value of the only Input field, Name.
                oRecord.InputValues[0] = oPair[1];
                oRecords.Add(oRecord);
            }
            // The records are saved first, then read back through a fresh resource, so the master
            // records come from the file rather than from memory.
            using (var oSave = new PresetFileResource(m_sLayout, EnumFileType.Layout) { FieldSettings = oSettings, PresetRecords = oRecords })
            {
                oSave.OpenDataFile();
                oSave.SaveDataFile();
            }

            var oLayout = new MLFile { FileType = EnumFileType.Layout, CodePageName = "utf-8" };
            var oMaster = new ArrayOfReserveRecord();
            // A new FieldSettings instance is used, so the loaded records depend on nothing held
            // by the saving side.
            using (var oOpen = new PresetFileResource(m_sLayout, EnumFileType.Layout) { MLFile = oLayout, FieldSettings = LayoutFieldSettings() })
            {
                oOpen.OpenDataFile();
                oOpen.LoadDataFile();
                foreach (PresetRecord oRecord in oOpen.PresetRecords)
                {
                    // Each reserve record keeps the layout path it was made for; the test checks
                    // this for every record.
                    oMaster.Add(ReserveRecord.Create(m_sLayout, oLayout, oRecord, oOpen.FieldSettings));
                }
            }
            return oMaster;
        }

        [Fact]
        public void CallKeyFindsTheRecordOfThatKeyAndNothingForAKeyNotSaved()
        {
            ArrayOfReserveRecord oMaster = LoadMasterRecords();
            Assert.Equal(new[] { m_sLayout, m_sLayout, m_sLayout }, oMaster.Select(r => r.LayoutFilePath));

            var oExact = new SearchViewModel(false, SearchViewModel.EnumSearchType.CallKey, EnumMatchingPreference.ExactMatch, oMaster);
            oExact.Search("A1");
            var oFound = Assert.IsType<ArrayOfReserveRecord>(oExact.ItemSource);
            Assert.Equal("apple", Assert.Single(oFound).InputValues[0]);

            // "C3" was never saved, so the search must give an empty list.
            oExact.Search("C3");
            Assert.Empty((ArrayOfReserveRecord)oExact.ItemSource);
        }

        [Fact]
        public void PrefixMatchingCallsEveryRecordWhoseKeyStartsWithTheInput()
        {
            var oPrefix = new SearchViewModel(false, SearchViewModel.EnumSearchType.CallKey, EnumMatchingPreference.PrefixMatch, LoadMasterRecords());
            // "A1" must call A1 and A10 in their saved order, but not B2.
            oPrefix.Search("A1");
            Assert.Equal(new[] { "A1", "A10" }, ((ArrayOfReserveRecord)oPrefix.ItemSource).Select(r => r.CallKey));
        }
    }
}
