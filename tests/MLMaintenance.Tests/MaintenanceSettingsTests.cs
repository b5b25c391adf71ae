using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.App.Data;
using Xunit;

namespace MLMaintenance.Tests
{
    public class MaintenanceSettingsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "MLMaintenance.Tests." + Guid.NewGuid().ToString("N"));

        public MaintenanceSettingsTests()
        {
            PointSettingsAt(Path.Combine(folder, "MaintenanceSettings.xml"));
        }

        private static void PointSettingsAt(string path)
        {
            // MaintenanceSettings.xml lives in %ProgramData%\TELRIVIA\MLV6; the tests point it at a temporary folder.
            typeof(MaintenanceSettings).GetNestedType("Const", BindingFlags.NonPublic)
                .GetField("FilePath", BindingFlags.Public | BindingFlags.Static)
                .SetValue(null, path);
        }

        private static string Xml(MaintenanceSettings settings)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(MaintenanceSettings)).Serialize(writer, settings);
            return writer.ToString();
        }

        public void Dispose()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void SavedTaxTableKeepsItsRates()
        {
            // The tax page edits MaintenanceSettings.UserTaxes; OK saves the settings, the next start loads them.
            var settings = new MaintenanceSettings();
            settings.UserTaxes.Add(new UserTax { IsEnabled = true, Caption = "Reduced", Rate = 8m, IsPrintTaxSet = true });
            settings.UserTaxes.Add(new UserTax { IsEnabled = true, Caption = "Standard", Rate = 10.5m });
            settings.UserTaxes.Add(new UserTax());
            settings.Save();

            var loaded = MaintenanceSettings.Load();
            Assert.Equal(new[] { 8m, 10.5m, 0m }, loaded.UserTaxes.Select(t => t.Rate));
            Assert.Equal(new[] { "Reduced", "Standard", string.Empty }, loaded.UserTaxes.Select(t => t.Caption));
            Assert.Equal(new[] { true, false, false }, loaded.UserTaxes.Select(t => t.IsPrintTaxSet));
        }

        [Fact]
        public void WrongAdminPasswordIsRefused()
        {
            // The admin-password dialog sets AdminPassword; at start-up the password dialog checks the loaded settings.
            new MaintenanceSettings { AdminPassword = "s3cret" }.Save();

            var loaded = MaintenanceSettings.Load();
            Assert.False(loaded.CheckAdminPassword("S3CRET"));
            Assert.False(loaded.CheckAdminPassword(string.Empty));
            Assert.True(loaded.CheckAdminPassword("s3cret"));
        }

        [Fact]
        public void SettingsExportedToArchiveComeBackOnCleanFolder()
        {
            // Window.Manager.ExportEnvironmentSettings stages MaintenanceSettings.xml under Settings\ and zips the folder with
            // LibZip; ImportEnvironmentSettings unpacks the .mlsetx with LibZip and copies Settings\ back into the settings
            // folder. Both methods build WPF dialogs, which Mono cannot load, so the test runs their LibZip calls.
            var staged = Path.Combine(folder, "export");
            PointSettingsAt(Path.Combine(staged, "Settings", "MaintenanceSettings.xml"));
            var settings = new MaintenanceSettings { AdminPassword = "s3cret", LanguageName = "English" };
            settings.UserTaxes.Add(new UserTax { IsEnabled = true, Caption = "Reduced", Rate = 8m, IsPrintTaxSet = true });
            settings.BaseDateSetting.Password = "base";
            settings.ServerSettings.PublishPassword = "publish";
            settings.Save();

            var archive = Path.Combine(folder, "MLV6EnvironmentSettings_000000.mlsetx");
            LibZip.CreateZipWithSubdirectories(archive, staged);
            var clean = Path.Combine(folder, "import");
            LibZip.ExtractAllWithSubdirectories(archive, clean);

            // ExtractAllWithSubdirectories writes each entry as a Windows path, Settings\MaintenanceSettings.xml.
            PointSettingsAt(Path.Combine(clean, @"Settings\MaintenanceSettings.xml"));
            Assert.Equal(Xml(settings), Xml(MaintenanceSettings.Load()));
        }
    }
}
