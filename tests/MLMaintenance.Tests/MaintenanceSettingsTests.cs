using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TELRIVIA.MLV5.Common.App.Data;
using Xunit;

namespace MLMaintenance.Tests
{
    public class MaintenanceSettingsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "MLMaintenance.Tests." + Guid.NewGuid().ToString("N"));

        public MaintenanceSettingsTests()
        {
            // MaintenanceSettings.xml lives in %ProgramData%\TELRIVIA\MLV6; the test points it at a temporary folder.
            typeof(MaintenanceSettings).GetNestedType("Const", BindingFlags.NonPublic)
                .GetField("FilePath", BindingFlags.Public | BindingFlags.Static)
                .SetValue(null, Path.Combine(folder, "MaintenanceSettings.xml"));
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
    }
}
