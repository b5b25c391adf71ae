using System;
using System.IO;
using Xunit;

namespace TELRIVIA.MLV5.Authenticate.Tests
{
    public class LicenceTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "Authenticate.Tests." + Guid.NewGuid().ToString("N"));

        public LicenceTests()
        {
            Directory.CreateDirectory(folder);
            // FilePath is static and is pointed at this instance's folder before any save or load.
            LicenseSettings.FilePath = Path.Combine(folder, "MLV6.Environment.lic");
        }

        public void Dispose() => Directory.Delete(folder, true);

        private static LicenseSettings SaveAndLoad(Func<string, string> change)
        {
            // The licence is saved as Published/Plus, then the file text is passed through change
            // before loading. The identity function leaves it as saved.
            new LicenseSettings { Status = Status.Published, Edition = Edition.Plus }.Save();
            File.WriteAllText(LicenseSettings.FilePath, change(File.ReadAllText(LicenseSettings.FilePath)));
            return LicenseSettings.Load(out _);
        }

        [Fact]
        public void SavedLicenceLoadsWithItsStatus()
        {
            var license = SaveAndLoad(text => text);

            Assert.False(license.IsFalsificated);
            Assert.Equal(Status.Published, license.ActualStatus);
            Assert.Equal(Edition.Plus, license.Edition);
        }

        [Fact]
        public void LicenceChangedByHandIsRefused()
        {
            // Editing only the Status text flags the file as falsified, and the actual status
            // falls back to Initialized.
            var license = SaveAndLoad(text => text.Replace("<Status>Published</Status>", "<Status>Activated</Status>"));

            Assert.True(license.IsFalsificated);
            Assert.Equal(Status.Initialized, license.ActualStatus);
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(-31, false)]
        public void EvaluationRunsThirtyDays(int startDays, bool inForce)
        {
            var license = new LicenseSettings { EvaluationHistory = new EvaluationHistory(DateTime.Today.AddDays(startDays), Edition.Standard) };

            Assert.Equal(inForce, license.IsEvaluationLicense);
            Assert.Equal(!inForce, license.EvaluationHistory.IsExpired);
        }

        [Fact]
        public void MalformedOrMistypedActivationKeyIsRefused()
        {
            // Too few groups throws ArgumentException. A '1' among the groups or a prefix other
            // than MLAK throws FormatException. A key of the right shape can still fail with
            // OverflowException.
            Assert.Throws<ArgumentException>(() => new ActivationKey("MLAK-AAAA"));
            Assert.Throws<FormatException>(() => new ActivationKey("MLAK-AA-AAAAA-AAAAA-AAAA1-AAAAA"));
            Assert.Throws<FormatException>(() => new ActivationKey("MLNC-AA-AAAAA-AAAAA-AAAAA-AAAAA"));
            Assert.Throws<OverflowException>(() => new ActivationKey("MLAK-AA-AAAAA-AAAAA-AAAAA-AAAAA"));
        }
    }
}
