using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Authenticate;
using TELRIVIA.MLV5.MLLicenseAuthentication.App;
using TELRIVIA.MLV5.MLLicenseAuthentication.App.CLIArguments.Extensions;
using Xunit;
using WizardManager = TELRIVIA.MLV5.MLLicenseAuthentication.App.Manager;

namespace MLLicenseAuthentication.Tests
{
    public class LicenseWizardTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "MLLicenseAuthentication.Tests." + Guid.NewGuid().ToString("N"));
        private readonly string licenceFile;

        public LicenseWizardTests()
        {
            Directory.CreateDirectory(folder);
            licenceFile = Path.Combine(folder, "MLV6.Environment.lic");
            // The licence file and the install-code cache live in %ProgramData%; the test points them at a temporary folder.
            typeof(LicenseSettings).GetProperty("FilePath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, licenceFile);
            typeof(GeneratedSoftwareKeysCache).GetField("FilePath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Path.Combine(folder, "LicenseActivationCache.xml"));
        }

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// The wizard's manager as its start leaves it: initialised (the installed edition of CommonSettings, Plus, as
        /// bin/CommonSettings.bin has no Edition) and authorised. Its constructor loads a WPF string dictionary, which
        /// Mono cannot run, so the test takes the manager without it, with the fields the constructor sets.
        /// </summary>
        private static WizardManager StartedWizard()
        {
            var wizard = (WizardManager)FormatterServices.GetUninitializedObject(typeof(WizardManager));
            wizard.ApplicationType = EnumApplicationType.LicenseAuthentication;
            wizard.CommonSettings = new CommonSettings();
            wizard.SetOperateEdition(EnumOperateEdition.NotAllow);
            wizard.AuthorizeLicense();
            return wizard;
        }

        /// <summary>The check a program's start runs for a Trial licence (ManagerBase.AuthorizeLicense → AuthenticateEvaluation).</summary>
        private static EnumOperateEdition StartUpCheck(out EnumLicenseAuthResult result)
        {
            return new SoftwareKeys(EnumApplicationType.MLDesign, EnumEdition.Plus, EnumOperateEdition.NotAllow).AuthenticateEvaluation(false, out result);
        }

        [Fact]
        public void StartedEvaluationIsAcceptedAtStartUpUntilItsPeriodIsOver()
        {
            // As the evaluation page does for a PC with no licence file, with the edition the wizard's start set.
            WizardManager wizard = StartedWizard();
            Assert.True(ActivateSoftwareKeys.ActivateEvaluation(new LicenseSettings(), true, wizard.GetEdition(wizard.OperateEdition)));

            var license = LicenseSettings.Load(out _);
            Assert.False(license.IsFalsificated);
            Assert.True(license.IsEvaluationLicense);
            Assert.Equal(Edition.Plus, license.EvaluationHistory.Edition);
            Assert.Equal(DateTime.Today.AddDays(EvaluationHistory.EVALUATION_PERIOD_DAYS), license.EvaluationHistory.EndDate);

            Assert.Equal(EnumOperateEdition.Plus, StartUpCheck(out EnumLicenseAuthResult result));
            Assert.Equal(EnumLicenseAuthResult.OK, result);

            // The period over: the start-up check refuses it, and the start opens the licence-check dialog.
            license.EvaluationHistory.StartDate = DateTime.Today.AddDays(-EvaluationHistory.EVALUATION_PERIOD_DAYS - 1);
            license.EvaluationHistory.EndDate = DateTime.Today.AddDays(-1);
            license.Save();
            Assert.False(AuthenticateBase.IsOperateEdition(StartUpCheck(out result)));
            Assert.Equal(EnumLicenseAuthResult.SoftwareKeyExpired, result);
        }

        [Fact]
        public void EvaluationIsNotStartedOverAnActivation()
        {
            Assert.False(ActivateSoftwareKeys.ActivateEvaluation(new LicenseSettings(), false, Edition.Plus));
            Assert.False(LicenseSettings.Exists());
        }

        [Theory]
        [InlineData("/url mlv6-mllicenseauthentication:function=SoftwareLicenseActivate&LicenseKey=MLAK-AB-CDEFG-HJKLM-NPQRS-TUVWX", true, "mlak-ab-cdefg-hjklm-npqrs-tuvwx")]
        [InlineData("/url mlv6-mllicenseauthentication:function=SoftwareLicenseActivate&Other=1", true, "")]
        [InlineData("/url mlv6-maintenance:function=SoftwareLicenseActivate&LicenseKey=MLAK-AB", false, "")]
        [InlineData("/url mlv6-mllicenseauthentication:function=SoftwareLicenseActivate", false, "")]
        public void UrlLinkGivesTheFunctionAndTheKey(string argument, bool isActivation, string key)
        {
            Assert.Equal(isActivation, argument.TryGetLicenseKey(out string licenseKey));
            Assert.Equal(key, licenseKey);
        }

        [Theory]
        [InlineData("ML-NOT-A-PRODUCT-CODE", typeof(ArgumentException))]
        [InlineData("MLXXXXXXXXXXXXXX", typeof(FormatException))]
        public void MalformedProductCodeIsRefusedBeforeAnInstallCodeIsIssued(string productCode, Type refusal)
        {
            // The online activation sends the install code to the licence server only after this step succeeds.
            var license = new LicenseSettings();
            Assert.Throws(refusal, () => ActivateSoftwareKeys.PublishInstallCode(productCode, license));
            Assert.Equal(string.Empty, license.InstallCode);
            Assert.False(LicenseSettings.Exists());
        }

        [Fact]
        public void MalformedActivationKeyIsRefused()
        {
            var license = new LicenseSettings { Status = Status.Published, InstallCode = "MLNC-AAAAA-AAAAA-AAAAA-AAAAA" };
            Assert.Throws<ArgumentException>(() => ActivateSoftwareKeys.ActivateLicense("MLAK-AA-AAAAA", license, false));
            Assert.Throws<OverflowException>(() => ActivateSoftwareKeys.ActivateLicense("MLAK-AA-AAAAA-AAAAA-AAAAA-AAAAA", license, false));
            Assert.Equal(Status.Published, license.Status);
            Assert.False(LicenseSettings.Exists());
        }
    }
}
