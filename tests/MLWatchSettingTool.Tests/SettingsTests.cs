using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TELRIVIA.MLV5;
using EnumExternalFileType = TELRIVIA.MLV5.Common.Input.EnumExternalFileType;
using TELRIVIA.MLV5.MLWatchLibrary.Application;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.String;
using TELRIVIA.MLV5.MLWatchSettingTool;
using Xunit;

namespace MLWatchSettingTool.Tests
{
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a new folder, so a settings file saved by one test is never
        /// loaded by another. The constructor does not create the folder, so Dispose checks for it
        /// first.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "MLWatchSettingTool.Tests." + Guid.NewGuid().ToString("N"));

        public SettingsTests()
        {
            // MLWatchSettings.xml lives in %ProgramData%\TELRIVIA\MLV6; the test points it at a temporary folder.
            typeof(MLWatchSettings).GetNestedType("Const", BindingFlags.NonPublic)
                .GetField("FilePath", BindingFlags.Public | BindingFlags.Static)
                .SetValue(null, Path.Combine(folder, MLWatchSettings.FileName));
        }

        public void Dispose()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        private static MLWatchSettings CreateSettings()
        {
            var settings = new MLWatchSettings();
            settings.ServiceSettings.WatchType = EnumWatchType.Folder;
            // The two folder entries differ in setting type, file name and destination, so a load
            // that mixed up or reordered them fails the comparison.
            settings.FolderSettings.FolderInfos.Add(new FolderInfo { FolderPath = @"C:\Watch\In1", DataFileName = "*.csv", MLFileSettingType = EnumMLFileSettingType.Fixed, MLFilePath = @"C:\Layouts\Box.mllayx" });
            settings.FolderSettings.FolderInfos.Add(new FolderInfo { FolderPath = @"C:\Watch\In2", DataFileName = "order.txt", MLFileSettingType = EnumMLFileSettingType.Data, DividePrintJob = EnumDividePrintJob.Record });
            settings.FolderSettings.FolderInfos[1].DestinationSettings.Type = EnumDestinationType.Data;
            settings.JudgeMLFileSettings.JudgeMLFileInfos.Add(new JudgeMLFileInfo { Key = "A01", MLFilePath = @"C:\Layouts\Small.mllayx" });
            settings.JudgeMLFileSettings.CompareOption.IsIgnoreCase = true;
            return settings;
        }

        /// <summary>
        /// This compares the fields set in CreateSettings, and the order of folder entries and
        /// judgement rules must match.
        /// </summary>
        private static void AssertSameSettings(MLWatchSettings expected, MLWatchSettings actual)
        {
            Assert.Equal(expected.ServiceSettings.WatchType, actual.ServiceSettings.WatchType);
            Assert.Equal(expected.FolderSettings.FolderInfos.Select(f => f.FolderPath), actual.FolderSettings.FolderInfos.Select(f => f.FolderPath));
            Assert.Equal(expected.FolderSettings.FolderInfos.Select(f => f.DataFileName), actual.FolderSettings.FolderInfos.Select(f => f.DataFileName));
            Assert.Equal(expected.FolderSettings.FolderInfos.Select(f => f.MLFileSettingType), actual.FolderSettings.FolderInfos.Select(f => f.MLFileSettingType));
            Assert.Equal(expected.FolderSettings.FolderInfos.Select(f => f.MLFilePath), actual.FolderSettings.FolderInfos.Select(f => f.MLFilePath));
            Assert.Equal(expected.FolderSettings.FolderInfos.Select(f => f.DividePrintJob), actual.FolderSettings.FolderInfos.Select(f => f.DividePrintJob));
            Assert.Equal(expected.FolderSettings.FolderInfos.Select(f => f.DestinationSettings.Type), actual.FolderSettings.FolderInfos.Select(f => f.DestinationSettings.Type));
            Assert.Equal(expected.JudgeMLFileSettings.JudgeMLFileInfos.Select(j => j.Key + "=" + j.MLFilePath), actual.JudgeMLFileSettings.JudgeMLFileInfos.Select(j => j.Key + "=" + j.MLFilePath));
            Assert.Equal(expected.JudgeMLFileSettings.CompareOption.IsIgnoreCase, actual.JudgeMLFileSettings.CompareOption.IsIgnoreCase);
        }

        [Fact]
        public void SavedSettingsLoadAgainTheSame()
        {
            // Save in the main window writes the controller's settings to MLWatchSettings.xml; the next start loads that file.
            var settings = CreateSettings();
            // IsEdit is set first, so the test can see Save clear it.
            settings.IsEdit = true;
            settings.Save();

            Assert.True(File.Exists(MLWatchSettings.FilePath));
            Assert.False(settings.IsEdit);
            var loaded = MLWatchSettings.Load();
            AssertSameSettings(settings, loaded);
            // Loaded settings start as not edited.
            Assert.False(loaded.IsEdit);
        }

        [Fact]
        public void ExportedSettingsImportTheSame()
        {
            // Export writes the window's settings to the chosen file; import reads a file into the tool's controller.
            var settings = CreateSettings();
            string file = Path.Combine(folder, "Exported.xml");
            // The constructor only sets the path, so the folder is created here for the exported
            // file.
            Directory.CreateDirectory(folder);
            settings.Export(file);

            var root = new RootController(CultureInfo.InvariantCulture, CultureInfo.InvariantCulture);
            root.ApplicationController.Import(file);

            AssertSameSettings(settings, root.ApplicationController.MLWatchSettings);
            // Imported settings are marked as edited but are not saved, so MLWatchSettings.xml
            // must still be absent.
            Assert.True(root.ApplicationController.MLWatchSettings.IsEdit);
            Assert.False(File.Exists(MLWatchSettings.FilePath));
        }

        [Fact]
        public void FileOfANewerVersionIsNotImported()
        {
            var settings = CreateSettings();
            string file = Path.Combine(folder, "Newer.xml");
            Directory.CreateDirectory(folder);
            settings.Export(file);
            // This relies on the export writing FileVersion 1. If it does not, Replace changes
            // nothing and the import no longer throws.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<FileVersion>1</FileVersion>", "<FileVersion>2</FileVersion>"));

            var root = new RootController(CultureInfo.InvariantCulture, CultureInfo.InvariantCulture);
            var error = Assert.Throws<InvalidDataException>(() => root.ApplicationController.Import(file));
            Assert.Equal(InvalidMLWatchSettings.FileVersionForwardCompatibility, error.Message);
            // A refused import leaves the controller with no settings at all, not partial ones.
            Assert.Null(root.ApplicationController.MLWatchSettings);
        }

        [Fact]
        public void PanelSettingsSaveAndLoadTheSame()
        {
            // The fixed-length page, the folder basic and advanced panels, the network basic panel and the
            // print defaults write into these settings; Save writes MLWatchSettings.xml, which the service loads.
            var settings = CreateSettings();
            // The folder at index 1 is the one whose layout setting type is Data.
            var dataFile = settings.FolderSettings.FolderInfos[1].DataMLFileSettings;
            dataFile.FileType = EnumExternalFileType.Fixed;
            dataFile.FixedFileSettings.RecordSize = 120;
            dataFile.FixedFileSettings.EncodingName = "utf-8";
            var monitoring = settings.MonitoringSettings;
            monitoring.IntervalSettings.Interval = 30;
            monitoring.ErrorRetryCount = 5;
            monitoring.ErrorRetryWaitTime = 10;
            monitoring.SetFileSettings.IsEnable = true;
            monitoring.SetFileSettings.Extension = "ok";
            monitoring.MultiThreadSettings.IsEnable = true;
            monitoring.CancellationRequest = EnumCancellationRequest.Record;
            var network = settings.NetworkWatchSettings;
            network.IPAddress = "127.0.0.1";
            network.PrintQueueSize = 20;
            network.LayoutFolderPath = Path.Combine(folder, "Layouts");
            network.DataFolderPath = Path.Combine(folder, "Data");
            network.CommandFolderPath = Path.Combine(folder, "Command");
            network.CommandFileRetention = 30;
            settings.PrintSettings.Darkness = "5";
            // Speed, cut and offset Y take the named special values, while darkness and offset X
            // take plain numbers as text.
            settings.PrintSettings.Speed = PrintSettings.SpeedValuePrinterDpendent;
            settings.PrintSettings.Cut = PrintSettings.CutValueEachRecord;
            settings.PrintSettings.OffsetX = "-12";
            settings.PrintSettings.OffsetY = PrintSettings.OffsetValueLayoutDpendent;

            settings.Save();
            var loaded = MLWatchSettings.Load();

            AssertSameSettings(settings, loaded);
            // The arrays are compared element by element, so boxed enums and numbers compare by
            // value.
            Assert.Equal(PanelValues(settings), PanelValues(loaded));
        }

        private static object[] PanelValues(MLWatchSettings s)
        {
            var d = s.FolderSettings.FolderInfos[1].DataMLFileSettings;
            var m = s.MonitoringSettings;
            var n = s.NetworkWatchSettings;
            var p = s.PrintSettings;
            return new object[] { d.FileType, d.FixedFileSettings.RecordSize, d.FixedFileSettings.EncodingName,
                m.IntervalSettings.Interval, m.ErrorRetryCount, m.ErrorRetryWaitTime, m.SetFileSettings.IsEnable, m.SetFileSettings.Extension,
                m.MultiThreadSettings.IsEnable, m.CancellationRequest,
                n.IPAddress, n.PrintQueueSize, n.LayoutFolderPath, n.DataFolderPath, n.CommandFolderPath, n.CommandFileRetention,
                p.Darkness, p.Speed, p.Cut, p.OffsetX, p.OffsetY };
        }

        [Fact]
        public void InvalidIntervalRetriesOrExtensionAreRefusedWithTheirMessages()
        {
            // Before saving, the folder basic settings validate the monitoring settings and show their messages.
            var monitoring = new MonitoringSettings();
            // Default monitoring settings are valid.
            Assert.True(monitoring.DoValidate(EnumOperateEdition.Enterprise));

            // The interval is one below its minimum, the retry count is one above its maximum, and
            // the extension contains a dot.
            monitoring.IntervalSettings.Interval = IntervalSettings.IntervalMinValue - 1;
            monitoring.ErrorRetryCount = MonitoringSettings.ErrorRetryCountMaxValue + 1;
            monitoring.SetFileSettings.IsEnable = true;
            monitoring.SetFileSettings.Extension = "a.b";

            Assert.False(monitoring.DoValidate(EnumOperateEdition.Enterprise));
            // The messages are asserted in this order: interval, retry count, extension.
            Assert.Equal(new[] { InvalidMLWatchSettings.MonitoringSettingsIntervalSettingsIntervalOutofRange,
                InvalidMLWatchSettings.MonitoringSettingsErrorRetryCountOutOfRange,
                InvalidMLWatchSettings.MonitoringSettingsSetFileSettingsSetFileExtentionInvalidChars }, monitoring.GetInvalidMessage());
        }

        [Fact]
        public void InvalidNetworkFolderOrAddressIsRefusedWithItsMessage()
        {
            // The layout folder box checks its text as typed; on saving, the main window validates the network settings.
            List<string> messages;
            Assert.True(NetworkWatchSettings.DoValidateLayoutFolderPath(Path.GetTempPath(), out messages));
            // An absolute, existing folder is accepted; the relative "Layouts" is refused.
            Assert.False(NetworkWatchSettings.DoValidateLayoutFolderPath("Layouts", out messages));
            Assert.Equal(new[] { InvalidMLWatchSettings.NetworkWatchSettingsLayoutFolderPathInvalid }, messages);

            // Both the address with a port and the relative command folder are refused, with their
            // messages in this order.
            var network = new NetworkWatchSettings { IPAddress = "localhost:9100", CommandFolderPath = "Command" };
            Assert.False(network.DoValidate());
            Assert.Equal(new[] { InvalidMLWatchSettings.NetworkWatchSettingsIPAddressInvalid,
                InvalidMLWatchSettings.NetworkWatchSettingsCommandFolderPathInvalid }, network.GetInvalidMessage());
        }

        [Fact]
        public void EncodingChosenInTheNetworkDialogIsValidAndUsedByTheService()
        {
            // The network dialog's encoding combo boxes bind the encoding's display name (ValueMember Content).
            string name = System.Text.Encoding.UTF8.EncodingName;
            var network = new NetworkWatchSettings { MessageEncodingName = name, DataFileEncodingName = name };
            Assert.True(network.DoValidate());
            Assert.Equal("utf-8", network.GetMessageEncoding().WebName);
            Assert.Equal("utf-8", network.GetDataFileEncoding().WebName);
        }

        [Fact]
        public void JudgementRuleWithoutKeyIsRefusedWithItsMessage()
        {
            // Before saving, the main window validates the layout judgement rules and shows their message instead of saving.
            var judge = new JudgeMLFileSettings();
            // The test never creates this file, so both the empty-key message and the missing-path
            // message are expected.
            judge.JudgeMLFileInfos.Add(new JudgeMLFileInfo { Key = string.Empty, MLFilePath = Path.Combine(Path.GetTempPath(), "missing.mllayx") });

            Assert.False(judge.DoValidate(EnumOperateEdition.Enterprise));
            // The messages are joined into one text, and each is then looked for within it.
            string message = InvalidMessageFormat.Conbine(judge.GetInvalidMessage());
            Assert.Contains(InvalidMLWatchSettings.JudgeMLFileSettingsJudgeMLFileInfoKeyEmpty, message);
            Assert.Contains(InvalidMLWatchSettings.JudgeMLFileSettingsJudgeMLFileInfoMLFilePathNotExists, message);
        }
    }
}
