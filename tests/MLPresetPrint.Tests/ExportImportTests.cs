using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using TELRIVIA.MLV5;
using EnumVariableFileFormat = TELRIVIA.MLV5.Common.Input.EnumVariableFileFormat;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.MLPresetPrint.Preset.UI.View;
using Xunit;

namespace MLPresetPrint.Tests
{
    /// <summary>
    /// Export writes each reservation's call key and search key to a text file with MLPresetPrint's
    /// ExternalVariableFileReaderWriter, set up from the options' external file settings; import reads them back.
    /// The reader/writer reads those options through the program's aggregator, whose start needs WPF, so the
    /// aggregator is given an App manager holding only the options.
    /// </summary>
    [Collection("MLPresetPrint.Manager")]
    public class ExportImportTests : IDisposable
    {
        /// <summary>
        /// The file name is unique per instance, so Dispose deletes only this test's file.
        /// </summary>
        private readonly string m_sFile = Path.Combine(Path.GetTempPath(), "MLPresetPrint.Tests." + Guid.NewGuid().ToString("N") + ".csv");
        /// <summary>
        /// This instance is placed in the options below, so values set by a test reach the
        /// reader/writer through the aggregator.
        /// </summary>
        private readonly VariableFileSettings m_oExternalFileSettings = new VariableFileSettings();

        public ExportImportTests()
        {
            // The options' constructor reads the system fonts (WPF), so they hold the external file settings alone.
            object oOption = FormatterServices.GetUninitializedObject(typeof(TELRIVIA.MLV5.MLPresetPrint.App.Data.Option));
            typeof(TELRIVIA.MLV5.MLPresetPrint.App.Data.Option).GetField("m_oExternalFileSettings", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oOption, m_oExternalFileSettings);
            // m_oInstance is static. The "MLPresetPrint.Manager" collection keeps the tests that
            // touch it from running at once. An existing manager is reused, and only its App
            // manager is replaced.
            FieldInfo oInstance = typeof(TELRIVIA.MLV5.MLPresetPrint.Manager).GetField("m_oInstance", BindingFlags.Static | BindingFlags.NonPublic);
            object oManager = oInstance.GetValue(null) ?? FormatterServices.GetUninitializedObject(typeof(TELRIVIA.MLV5.MLPresetPrint.Manager));
            // The App manager is built without its constructor and holds only the options.
            object oApp = FormatterServices.GetUninitializedObject(typeof(TELRIVIA.MLV5.MLPresetPrint.App.Manager));
            typeof(TELRIVIA.MLV5.MLPresetPrint.App.Manager).GetField("m_oOption", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oApp, oOption);
            typeof(TELRIVIA.MLV5.MLPresetPrint.Manager).GetField("m_oApp", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oManager, oApp);
            oInstance.SetValue(null, oManager);
        }

        public void Dispose()
        {
            System.IO.File.Delete(m_sFile);
        }

        private static ReserveRecord Reserved(FieldSettings oSettings, string sCallKey, string sSearchKey)
        {
            ReserveRecord oRecord = ReserveRecord.Create(new[] { sCallKey, sSearchKey }, oSettings, EnumReserveRecordStatus.Reserved);
            return oRecord;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ExportedReservationsImportWithTheSameKeys(bool bIsSkipFirstLine)
        {
            m_oExternalFileSettings.FileFormat = EnumVariableFileFormat.Csv;
            m_oExternalFileSettings.EncodingType = EnumEncodingType.UTF_8;
            // Both values of IsSkipFirstLine must give back both records, so neither record is
            // lost to a skipped first line.
            m_oExternalFileSettings.IsSkipFirstLine = bIsSkipFirstLine;
            FieldSettings oSettings = CallByKeyTests.LayoutFieldSettings();
            // "B,2" contains the CSV separator and the search key contains quotes, so the round
            // trip depends on quoting and escaping.
            var oReservations = new ArrayOfReserveRecord { Reserved(oSettings, "A1", "fruit"), Reserved(oSettings, "B,2", "say \"hi\"") };

            var oWriter = new ExternalVariableFileReaderWriter(m_sFile, m_oExternalFileSettings);
            oWriter.Initialize();
            Assert.Equal(EnumResult.OK, oWriter.Write(oReservations, m_sFile, oSettings));

            // A separate instance reads the file, so nothing from writing carries over.
            var oReader = new ExternalVariableFileReaderWriter(m_sFile, m_oExternalFileSettings);
            oReader.Initialize();
            Assert.Equal(EnumResult.OK, oReader.Read(m_sFile, oSettings, out List<ReserveRecord> oImported));

            Assert.Equal(oReservations.Select(r => r.CallKey + "|" + r.SearchKey), oImported.Select(r => r.CallKey + "|" + r.SearchKey));
            // Imported records take the Import status, not the Reserved status they were written
            // with.
            Assert.All(oImported, r => Assert.Equal(EnumReserveRecordStatus.Import, r.Status));
        }
    }
}
