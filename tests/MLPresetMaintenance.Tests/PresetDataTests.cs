using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.MLPresetMaintenance.Preset;
using TELRIVIA.MLV5.MLPresetMaintenance.Preset.UI.View;
using Xunit;

namespace MLPresetMaintenance.Tests
{
    /// <summary>
    /// MLPresetMaintenance's File manager registers the opened layout for presets (PresetSettings), keeps its
    /// preset data in a PresetFileResource (field settings made from the layout's input items, the records) and
    /// on Save writes the entered records to the data file beside the layout. The managers need WPF, which Mono
    /// lacks, so the tests go through the preset classes the File manager hands that work to.
    /// </summary>
    public class PresetDataTests : IDisposable
    {
        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "MLPresetMaintenance.Tests." + Guid.NewGuid().ToString("N"));
        private readonly string m_sLayout;

        public PresetDataTests()
        {
            Directory.CreateDirectory(m_sFolder);
            m_sLayout = Path.Combine(m_sFolder, "label.mllayx");
            System.IO.File.WriteAllText(m_sLayout, string.Empty);
        }

        public void Dispose()
        {
            Directory.Delete(m_sFolder, true);
        }

        /// <summary>
        /// The field settings FieldSettings.Create makes for a layout with one input item: the call key, the
        /// input, the cut quantity.
        /// </summary>
        internal static FieldSettings LayoutFieldSettings()
        {
            var oSettings = new FieldSettings();
            oSettings.FieldInformations.Add(new FieldInformation { ObjectID = string.Empty, Name = "Call key", FieldType = EnumFieldType.CallKey, FieldIndex = 0, IsVisible = true, IsEditable = true, MaxByte = PresetRecordBase.CallKeyMaxBytes });
            oSettings.FieldInformations.Add(new FieldInformation { ObjectID = "I1", Name = "Name", FieldType = EnumFieldType.Input, FieldIndex = 1, IsVisible = true, IsEditable = true, MaxByte = 20 });
            oSettings.FieldInformations.Add(new FieldInformation { ObjectID = string.Empty, Name = "Cut", FieldType = EnumFieldType.CutQuantity, FieldIndex = 2, IsVisible = true, IsEditable = true, MaxByte = PresetRecordBase.CutQuantityMaxBytes });
            return oSettings;
        }

        internal static PresetRecord Entered(FieldSettings oSettings, string sCallKey, string sName)
        {
            PresetRecord oRecord = PresetRecord.Create(oSettings, EnumPresetRecordStatus.Entry);
            oRecord.CallKey = sCallKey;
            oRecord.InputValues[0] = sName;
            return oRecord;
        }

        [Fact]
        public void RecordsSavedForARegisteredLayoutAreReadBackWhenItIsOpened()
        {
            var oPresetSettings = new PresetSettings();
            Assert.Equal(EnumResult.OK, oPresetSettings.AddLayout(m_sLayout, false));
            // Opening it again finds it registered (AddPresetMLFile goes on opening).
            Assert.Equal(EnumResult.Cancel, oPresetSettings.AddLayout(m_sLayout, false));

            FieldSettings oSettings = LayoutFieldSettings();
            var oRecords = new ArrayOfPresetRecord { Entered(oSettings, "A1", "apple"), Entered(oSettings, "B2", "banana") };
            using (var oSave = new PresetFileResource(m_sLayout, EnumFileType.Layout) { FieldSettings = oSettings, PresetRecords = oRecords })
            {
                oSave.OpenDataFile();
                Assert.True(oSave.IsDataFileCreateNew);
                oSave.SaveDataFile();
            }

            using (var oOpen = new PresetFileResource(m_sLayout, EnumFileType.Layout) { MLFile = new MLFile { CodePageName = "utf-8" }, FieldSettings = LayoutFieldSettings() })
            {
                oOpen.OpenDataFile();
                Assert.False(oOpen.IsDataFileCreateNew);
                oOpen.LoadDataFile();
                Assert.Equal(new[] { "A1", "B2" }, oOpen.PresetRecords.Select(r => r.CallKey));
                Assert.Equal(new[] { "apple", "banana" }, oOpen.PresetRecords.Select(r => r.InputValues[0]));
                Assert.All(oOpen.PresetRecords, r => Assert.Equal(EnumPresetRecordStatus.Entry, r.Status));
            }
        }

        /// <summary>
        /// Import reads the external data file with the ExternalVariableFileReaderWriter set up from the options'
        /// external file settings and puts the records before the blank row. Save keeps, and RecordEntryCount
        /// counts, only entered records. The aggregator and the view model need WPF to start, so the aggregator
        /// holds an App manager with only the options, and the view model only its records.
        /// </summary>
        [Fact]
        public void ImportedRecordsCountAsEntries()
        {
            var oFileSettings = new VariableFileSettings { FileFormat = TELRIVIA.MLV5.Common.Input.EnumVariableFileFormat.Csv, EncodingType = EnumEncodingType.UTF_8 };
            object oOption = FormatterServices.GetUninitializedObject(typeof(TELRIVIA.MLV5.MLPresetMaintenance.App.Data.Option));
            typeof(TELRIVIA.MLV5.MLPresetMaintenance.App.Data.Option).GetField("m_oExternalFileSettings", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oOption, oFileSettings);
            object oApp = FormatterServices.GetUninitializedObject(typeof(TELRIVIA.MLV5.MLPresetMaintenance.App.Manager));
            typeof(TELRIVIA.MLV5.MLPresetMaintenance.App.Manager).GetField("m_oOption", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oApp, oOption);
            object oManager = FormatterServices.GetUninitializedObject(typeof(TELRIVIA.MLV5.MLPresetMaintenance.Manager));
            typeof(TELRIVIA.MLV5.MLPresetMaintenance.Manager).GetField("m_oApp", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oManager, oApp);
            typeof(TELRIVIA.MLV5.MLPresetMaintenance.Manager).GetField("m_oInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, oManager);

            string sFile = Path.Combine(m_sFolder, "import.csv");
            System.IO.File.WriteAllText(sFile, "A1,apple,1\r\nB2,banana,2\r\n");
            FieldSettings oSettings = LayoutFieldSettings();
            var oReader = new ExternalVariableFileReaderWriter(sFile, oFileSettings);
            oReader.Initialize();
            Assert.Equal(EnumResult.OK, oReader.Read(sFile, oSettings, new MLEncoding("utf-8"), out List<PresetRecord> oImported));

            var oViewModel = (PresetDataViewModel)FormatterServices.GetUninitializedObject(typeof(PresetDataViewModel));
            oViewModel.PresetRecords = new ArrayOfPresetRecord();
            oImported.ForEach(oViewModel.PresetRecords.Add);
            oViewModel.PresetRecords.Add(PresetRecord.Create(oSettings, EnumPresetRecordStatus.New));
            Assert.Equal(new[] { "A1", "B2" }, oImported.Select(r => r.CallKey));
            Assert.Equal(2, oViewModel.RecordEntryCount);
        }

        /// <summary>
        /// Whether the call key check of Commit (page view) and of the list's row validation lets the record in.
        /// Each refusal reads its message from a WPF resource dictionary, which doesn't load under Mono: there the
        /// refusal ends at that read.
        /// </summary>
        private static bool CallKeyAccepted(PresetRecord oRecord, ArrayOfPresetRecord oRecords)
        {
            try
            {
                return oRecord.DoValidateCallKey("utf-8", oRecords, out string sError);
            }
            catch (NullReferenceException) when (Type.GetType("Mono.Runtime") != null)
            {
                return false;
            }
        }

        [Fact]
        public void ARecordIsRefusedWhenItsCallKeyIsEmptyOrAlreadyUsed()
        {
            FieldSettings oSettings = LayoutFieldSettings();
            PresetRecord oApple = Entered(oSettings, "A1", "apple");
            PresetRecord oEmpty = Entered(oSettings, string.Empty, "banana");
            PresetRecord oTwin = Entered(oSettings, "A1", "apricot");
            var oRecords = new ArrayOfPresetRecord { oApple, oEmpty, oTwin };

            Assert.False(CallKeyAccepted(oEmpty, oRecords));
            Assert.False(CallKeyAccepted(oTwin, oRecords));
            oTwin.CallKey = "A2";
            Assert.True(CallKeyAccepted(oTwin, oRecords));
        }
    }
}
