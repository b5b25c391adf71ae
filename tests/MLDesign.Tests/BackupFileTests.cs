using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.MLDesign.File.Data;
using Xunit;
using FileManager = TELRIVIA.MLV5.MLDesign.File.Manager;

namespace MLDesign.Tests
{
    /// <summary>
    /// Saving while a backup file is open: File.Manager.ProcessBackupFile, run by Save and the server save before the
    /// write, puts the open backup's content in place of the main file one folder up. Loading the backup left its
    /// stream at the end, and the main file is longer than the backup.
    /// </summary>
    public class BackupFileTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "MLDesign.Tests." + Guid.NewGuid().ToString("N"));

        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void OpenBackupTakesThePlaceOfTheWholeMainFile()
        {
            string main = Path.Combine(dir, "Label.mlf"), backup = Path.Combine(dir, "Backup", "Label.mlf.bak2");
            Directory.CreateDirectory(Path.GetDirectoryName(backup));
            File.WriteAllText(main, "<MLFile>the longer main file</MLFile>");
            File.WriteAllText(backup, "<MLFile>backup</MLFile>");
            var manager = (FileManager)FormatterServices.GetUninitializedObject(typeof(FileManager));
            manager.BackupFileStateManager = new BackupFileOpenState { IsOpened = true };

            using (var stream = new FileStream(backup, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
            {
                new StreamReader(stream).ReadToEnd();
                var args = new object[] { backup, stream, null, null, null };
                Assert.Equal(EnumResult.OK, typeof(FileManager).GetMethod("ProcessBackupFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, args));
            }

            Assert.Equal("<MLFile>backup</MLFile>", File.ReadAllText(main));
        }
    }
}
