using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using TELRIVIA.MLV5;
using Manager = TELRIVIA.MLV5.MLFileManager.Windows.Manager;
using TELRIVIA.MLV5.MLFileManager.Windows;
using Xunit;

namespace MLFileManager.Tests
{
    /// <summary>
    /// The file manager's window manager (Windows.Manager) on a cache folder of the test's own making: the listing
    /// the main window shows and its sort order, and the start of another suite program for a file.
    /// Windows.Manager's constructor loads its WPF string dictionary, which Mono cannot run, so the tests take
    /// the manager without running its constructor; the methods under test read none of what it sets.
    /// The listing skips the shell's file type query (the shell does not exist here), as GetFiles allows.
    /// </summary>
    public class FileManagerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "MLFileManager.Tests." + Guid.NewGuid().ToString("N"));

        public FileManagerTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose() => Directory.Delete(folder, true);

        private static Manager CreateWindowsManager()
        {
            return (Manager)FormatterServices.GetUninitializedObject(typeof(Manager));
        }

        private void WriteFile(string name, int length)
        {
            File.WriteAllBytes(Path.Combine(folder, name), new byte[length]);
        }

        [Fact]
        public void ListingShowsFoldersAndFilesWithoutSyncBookkeepingInTheViewsSortOrder()
        {
            WriteFile("alpha.mllayx", 10);
            WriteFile("beta.txt", 3);
            WriteFile("beta.txt.upload", 0);          // beta.txt waits for upload
            WriteFile("alpha.mllayx.mlfmdx", 1);      // metadata
            WriteFile("alpha.mllayx.relatedfiles", 1);
            WriteFile("dummy.file", 0);
            WriteFile("delta.txt.bak", 5);            // backup: a hidden file type
            Directory.CreateDirectory(Path.Combine(folder, "gamma"));
            Directory.CreateDirectory(Path.Combine(folder, "cfg.data"));  // metadata folder: hidden

            Manager manager = CreateWindowsManager();
            var byName = manager.GetDirectoryItems(new DirectoryInfo(folder), false, "DisplayName", ListSortDirection.Ascending, skipQueryFileAttributes: true);

            Assert.Equal(new[] { "alpha.mllayx", "beta.txt", "gamma" }, byName.Select(i => i.DisplayName));
            Assert.Equal(new[] { FileType.File, FileType.File, FileType.Folder }, byName.Select(i => i.Type).ToArray());
            Assert.Equal(Path.Combine(folder, "beta.txt"), byName[1].BreadcrumbPath);
            Assert.Equal(3, byName[1].ItemSize);
            Assert.Equal(FileSyncStatus.Syncing, byName[1].FileSyncStatus);
            Assert.Equal(FileSyncStatus.CompleteOffline, byName[0].FileSyncStatus);
            Assert.True(byName[0].IsSynced());
            Assert.False(byName[1].IsSynced());

            var bySizeDescending = manager.GetDirectoryItems(new DirectoryInfo(folder), false, "ItemSize", ListSortDirection.Descending, skipQueryFileAttributes: true);
            Assert.Equal(new[] { "alpha.mllayx", "beta.txt", "gamma" }, bySizeDescending.Select(i => i.DisplayName));
            var bySize = manager.GetDirectoryItems(new DirectoryInfo(folder), false, "ItemSize", ListSortDirection.Ascending, skipQueryFileAttributes: true);
            Assert.Equal(new[] { "gamma", "beta.txt", "alpha.mllayx" }, bySize.Select(i => i.DisplayName));

            var withHidden = manager.GetDirectoryItems(new DirectoryInfo(folder), true, "DisplayName", ListSortDirection.Descending, skipQueryFileAttributes: true);
            Assert.Equal(new[] { "gamma", "delta.txt.bak", "cfg.data", "beta.txt", "alpha.mllayx" }, withHidden.Select(i => i.DisplayName));
        }

        [Fact]
        public void OpenWithStartsTheProgramBesideTheFileManagerWithTheQuotedFilePath()
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                return; // the stand-in program below is a shell script
            }
            // A stand-in MLDesign.exe beside MLFileManager.exe that writes the arguments it was given.
            string programFolder = Path.GetDirectoryName(typeof(Manager).Assembly.Location);
            string program = Path.Combine(programFolder, "MLDesign.exe");
            string argsFile = Path.Combine(folder, "args.txt");
            File.WriteAllText(program, "#!/bin/sh\nprintf '%s|' \"$@\" > '" + argsFile + ".tmp' && mv '" + argsFile + ".tmp' '" + argsFile + "'\n");
            Process.Start("chmod", "+x \"" + program + "\"").WaitForExit();

            string layout = Path.Combine(folder, "My Label.mllayx");
            WriteFile("My Label.mllayx", 1);
            Manager manager = CreateWindowsManager();
            var item = manager.GetDirectoryItems(new DirectoryInfo(folder), false, "DisplayName", ListSortDirection.Ascending, skipQueryFileAttributes: true).Single();
            try
            {
                manager.LaunchApplicationWithArgs("MLDesign.exe", item);

                for (int i = 0; i < 100 && !File.Exists(argsFile); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal(layout + "|", File.ReadAllText(argsFile));
            }
            finally
            {
                File.Delete(program);
            }
        }
        [Fact]
        public void CommandLineGivesAdminModeAndTheShortcutsFolderOrFile()
        {
            Directory.CreateDirectory(Path.Combine(folder, "Design", "Sub"));

            WindowLaunchArgs file = WindowLaunchArgs.Parse(new[] { "/admin", "ml-file-manager:///Design/My%20Label.mllayx" }, folder);
            Assert.True(file.IsAdminMode);
            Assert.Equal("Design/My Label.mllayx", file.SpecifiedPath);
            Assert.Equal("My Label.mllayx", file.SpecifiedFileName);

            WindowLaunchArgs subFolder = WindowLaunchArgs.Parse(new[] { "ml-file-manager:///Design/Sub/" }, folder);
            Assert.False(subFolder.IsAdminMode);
            Assert.Equal("Design/Sub", subFolder.SpecifiedPath);
            Assert.Null(subFolder.SpecifiedFileName);
        }
    }
}
