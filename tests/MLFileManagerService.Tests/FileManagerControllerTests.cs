using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;
using TELRIVIA.MLV5.MLFileManagerService.Controllers;
using Xunit;

namespace MLFileManagerService.Tests
{
    public class FileManagerControllerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "MLFileManagerService.Tests." + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The controller's constructor waits for a logged-on Windows user to impersonate and then signs in to the
        /// server; the tests take the controller without it and set the folders and settings its start would set.
        /// </summary>
        private class Controller : SASController
        {
            public static Controller Create(string folder, LicenseAuthenticationType license)
            {
                LocalBasePath = folder;
                CommonDataFolderPath = Path.Combine(folder, "ProgramData");
                UserId = "user01";
                _maintenanceSettings = new MaintenanceSettings();
                _maintenanceSettings.PrintHistoryInfo.LayoutFolder = Path.Combine(CommonDataFolderPath, "Histories", "Layout");
                _maintenanceSettings.PrintHistoryInfo.SortFolder = Path.Combine(CommonDataFolderPath, "Histories", "Sort");
                _maintenanceSettings.PrintHistoryInfo.SequenceFolder = Path.Combine(CommonDataFolderPath, "Histories", "Sequence");
                typeof(FileManagerController).GetField("_licenseAuthenticationSettings", BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, new LicenseAuthenticationSettings { License = license });
                return (Controller)FormatterServices.GetUninitializedObject(typeof(Controller));
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        private string MakeFile(params string[] parts)
        {
            var path = Path.Combine(new[] { folder }.Concat(parts).ToArray());
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "x");
            return path;
        }

        [Fact]
        public void CacheListingGivesEachFileRelativeToTheCache()
        {
            // The sync compares this listing with the server's list.
            var controller = Controller.Create(folder, LicenseAuthenticationType.Online);
            MakeFile("Cache", "Public", "a.mlfx");
            MakeFile("Cache", "Design", "Sub", "b.mlfx");
            MakeFile("Cache", "Config", "user01", "c.xml");
            MakeFile("ProgramData", "Histories", "Layout", "h.mlfx");

            Assert.Equal(
                new[] { Path.Combine("Config", "user01", "c.xml"), Path.Combine("Design", "Sub", "b.mlfx"), Path.Combine("Public", "a.mlfx") },
                controller.GetLocalFileFolderLists().OrderBy(p => p, StringComparer.Ordinal));
            Assert.Equal(
                new[] { Path.Combine("Design", "Sub", "b.mlfx") },
                controller.GetLocalFileFolderLists(Path.Combine(folder, "Cache", "Design")));
            Assert.Empty(controller.FetchAllLocalFileInfos(Path.Combine(folder, "Cache", "Histories")));
        }

        [Fact]
        public void PrintHistoriesAndCommonDataMapToTheUsersServerFolders()
        {
            var controller = Controller.Create(folder, LicenseAuthenticationType.Online);
            var cache = Path.Combine(folder, "Cache");

            Assert.Equal(Path.Combine("Histories", "user01", "h.mlfx"),
                controller.GetPathWithoutPrefix(cache, Path.Combine(folder, "ProgramData", "Histories", "Sort", "h.mlfx")));
            Assert.Equal(Path.Combine("Config", "user01", "MaintenanceSettings.xml"),
                controller.GetPathWithoutPrefix(cache, Path.Combine(folder, "ProgramData", "MaintenanceSettings.xml")));
            Assert.Equal(Path.Combine("Public", "a.mlfx"),
                controller.GetPathWithoutPrefix(cache, Path.Combine(cache, "Public", "a.mlfx")));
            Assert.Throws<ArgumentNullException>(() => controller.GetPathWithoutPrefix(cache, " "));
        }

        [Fact]
        public void StartIsRefusedWhenTheLicenceIsNotOnline()
        {
            // MainService.OnStart starts the pending-upload check right after creating the controller.
            var controller = Controller.Create(folder, LicenseAuthenticationType.SoftwareKey);

            var refusal = Assert.Throws<InvalidOperationException>(() => controller.InitializeCachePendingFolderCheck());
            Assert.Equal("The file manager needs an online licence.", refusal.Message);
            Assert.False(Directory.Exists(Path.Combine(folder, "CachePending")));
        }

        [Fact]
        public void ServerListThatFailsEveryAttemptIsNullNotEmpty()
        {
            // Signed in, but every listing attempt fails: an empty list would have the sync delete the cached files.
            var controller = Controller.Create(folder, LicenseAuthenticationType.Online);
            typeof(SASController).GetField("_isSasAuthenticated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            typeof(SASController).GetField("_sasNextSessionIdValue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "s1");

            Assert.Null(controller.GetAllFilesFromServer());
            Assert.Null(controller.GetFilesFromServer("Design"));
        }

        [Fact]
        public void DownloadThatFailsEveryAttemptReportsFailure()
        {
            var controller = Controller.Create(folder, LicenseAuthenticationType.Online);
            var file = new SasFileViewModel { SasFile = new SasFile { Id = "7" } };

            Assert.False(controller.DownloadFile(file, Path.Combine("Design", "a.mlfx")));
        }
    }
}
