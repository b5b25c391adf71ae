using System;
using System.IO;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using Xunit;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace MLCommon.Tests
{
    /// <summary>
    /// The file library and the XML/binary forms of the data files. An ML file (MLFile) cannot be written or read
    /// under Mono: MLFile.ShouldSerializeBackupSettings asks File.ManagerBase.IsMLFileVersionAtLeast, which reads
    /// Manager.App, whose first use creates a WPF FrameworkElement (and the Text constructor and DesignObject.X/Y
    /// reach WPF as well). So the layout's variables go through the same save (Library.SaveFile, with its
    /// temporary file checked by reading it back) and the same reader (XmlCorrectingDeserializer) on their own.
    /// </summary>
    public class FileTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "MLCommon.Tests." + Guid.NewGuid().ToString("N"));

        public FileTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void LayoutVariablesSavedAndLoadedKeepTheirSettings()
        {
            var counter = new VariableItem(EnumVariableType.Sequence) { Name = "Counter", Length = 4, Number = new VariableNumber { Number = 1 } };
            counter.SequenceSettings.SequenceLayoutSettings.StartRange = 1;
            counter.SequenceSettings.SequenceLayoutSettings.EndRange = 9999;
            counter.SequenceSettings.SaveValue = "42";
            var fixedText = new VariableItem(EnumVariableType.Fix) { Name = "Maker", Length = 3, Number = new VariableNumber { Number = 2 } };
            fixedText.FixSettings.FixedData = "ABC";
            var variables = new ArrayOfVariable { counter, fixedText };
            string path = Path.Combine(folder, "Layout.variables");

            Assert.Equal(EnumSaveResult.OK, Library.SaveFile(path, variables, out string error));
            Assert.Equal(string.Empty, error);
            Assert.False(File.Exists(path + "$"), "the temporary file of the save is left behind");

            ArrayOfVariable loaded;
            using (var stream = File.OpenRead(path))
            {
                loaded = (ArrayOfVariable)new XmlCorrectingDeserializer(typeof(ArrayOfVariable)).Deserialize(stream);
            }
            Assert.Equal(new[] { "Counter", "Maker" }, new[] { loaded[0].Name, loaded[1].Name });
            Assert.Equal(new[] { 1, 2 }, new[] { loaded[0].Number.Number, loaded[1].Number.Number });
            Assert.Equal(EnumVariableType.Sequence, loaded[0].Type);
            Assert.Equal(9999, loaded[0].SequenceSettings.SequenceLayoutSettings.EndRange);
            Assert.Equal("42", loaded[0].GetInitSequenceValue(true, true, false));
            Assert.Null(loaded[0].FixSettings);
            Assert.Equal("ABC", loaded[1].FixSettings.FixedData);
        }

        // A save whose temporary file cannot be written on any attempt leaves the file it replaces as it was.
        [Fact]
        public void AFailedSaveKeepsTheOldFile()
        {
            string path = Path.Combine(folder, "Layout.variables");
            File.WriteAllText(path, "old");
            Directory.CreateDirectory(path + "$$");

            Assert.Equal(EnumSaveResult.SaveError, Library.SaveFile(path, new ArrayOfVariable(), out _));
            Assert.Equal("old", File.ReadAllText(path));
        }

        // A backup whose save fails (the file is no layout) still lets go of the backup file.
        [Fact]
        public void ABackupLetsGoOfItsFile()
        {
            string path = Path.Combine(folder, "Label.mllayx");
            File.WriteAllText(path, "<x/>");
            var file = new TELRIVIA.MLV5.Common.File.Data.MLFile();
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Assert.Equal(TELRIVIA.MLV5.EnumResult.Error, MLFileBackupUtility.CreateBackup(path, "ALL", 5, stream, file, stream, file, out string backup, out _));
                using (new FileStream(backup, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            }
        }

        // Importing a global variable as a local one (and exporting it back) switches an RFID tag's UHF EPC and USER areas too.
        [Fact]
        public void RfidTagAreasFollowAnImportedOrExportedVariable()
        {
            var global = new VariableNumber { Number = 3 };
            var local = new VariableNumber { Number = 7 };
            var rfid = new TELRIVIA.MLV5.Common.Design.Data.Rfid();
            var uhf = (TELRIVIA.MLV5.Common.Design.Data.UHFSettings)rfid.CommunicationBandSettings;
            uhf.VariableReferenceEPC = uhf.VariableReferenceUSER = EnumVariableReference.Global;
            uhf.VariableNumberEPC = global;
            uhf.VariableNumberUSER = new VariableNumber { Number = 3 };

            rfid.ImportVariable(global, local);
            Assert.Equal(new[] { EnumVariableReference.Local, EnumVariableReference.Local }, new[] { uhf.VariableReferenceEPC, uhf.VariableReferenceUSER });
            Assert.Equal(new[] { 7, 7 }, new[] { uhf.VariableNumberEPC.Number, uhf.VariableNumberUSER.Number });

            rfid.ExportVariable(local, global);
            Assert.Equal(new[] { EnumVariableReference.Global, EnumVariableReference.Global }, new[] { uhf.VariableReferenceEPC, uhf.VariableReferenceUSER });
            Assert.Equal(new[] { 3, 3 }, new[] { uhf.VariableNumberEPC.Number, uhf.VariableNumberUSER.Number });
        }

        [Fact]
        public void PrinterInfoConvertsBetweenBinaryAndXml()
        {
            string printerFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Printer");
            string xml = Path.Combine(folder, "SR408.xml");
            string bin = Path.Combine(folder, "SR408.bin");
            string xmlAgain = Path.Combine(folder, "SR408.again.xml");
            string source = Path.Combine(folder, "SR408.source.xml");

            // As XmlBinaryConvert /T:PRINTERINFO does: the shipped binary to XML, that XML back to binary.
            PrinterInfo.Load(Path.Combine(printerFolder, "SR408.dat"), FileFormat.Binary).Save(xml, FileFormat.XML);
            PrinterInfo.Load(xml, FileFormat.XML).Save(bin, FileFormat.Binary);
            var converted = PrinterInfo.Load(bin, FileFormat.Binary);
            converted.Save(xmlAgain, FileFormat.XML);
            PrinterInfo.Load(Path.Combine(printerFolder, "Source", "SR408.xml"), FileFormat.XML).Save(source, FileFormat.XML);

            Assert.Equal(File.ReadAllText(xml), File.ReadAllText(xmlAgain));
            Assert.Equal(File.ReadAllText(source), File.ReadAllText(xml));
            Assert.Equal("SR408", converted.Device.Model);
            Assert.Equal(3, converted.HeaderCommands.Command.Length);
            Assert.Throws<IOException>(() => converted.Save(bin, FileFormat.Binary, false));
        }

        [Fact]
        public void ReplaceKeepsTheOldDestinationAndAFailedMoveFlagsNothing()
        {
            string source = Path.Combine(folder, "New.mllayx");
            string dest = Path.Combine(folder, "Old.mllayx");
            File.WriteAllText(source, "new");
            File.WriteAllText(dest, "old");

            CommonIO.ReplaceFile(source, dest, true);
            Assert.Equal("new", File.ReadAllText(dest));
            Assert.Equal("old", File.ReadAllText(dest + CommonIO.BACKUP_FILE_EXTENSION));
            Assert.True(CommonIO.IsFileMarkedForDeletion(source));

            // A source that cannot be copied is neither flagged for deletion nor its target for upload.
            string missing = Path.Combine(folder, "Missing.mllayx");
            Assert.Throws<IOException>(() => CommonIO.MoveFile(missing, Path.Combine(folder, "Moved.mllayx")));
            Assert.False(CommonIO.IsFileMarkedForDeletion(missing));
            Assert.False(CommonIO.IsFileMarkedForUpload(Path.Combine(folder, "Moved.mllayx")));
        }
    }
}
