using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using Xunit;
using AppManager = TELRIVIA.MLV5.MLMaintenance.App.Manager;

namespace MLMaintenance.Tests
{
    /// <summary>
    /// The History page's back-up and clear, and the start with the password skipped. Under Mono neither the page
    /// (a UserControl: WPF's Visual cannot load) nor AuthorizeBoot (it builds the Password window) can run, so the tests
    /// take the MLCommon calls they rest on.
    /// </summary>
    public class StartAndHistoryTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        private readonly string folder = Path.Combine(Path.GetTempPath(), "MLMaintenance.Tests." + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void HistoryBackUpCopiesTheHistoryFileAndClearDeletesIt()
        {
            // After the folder dialog (back-up) or the confirmation (clear), the page's commands list the histories
            // with PrintHistory.GetLayoutHistories(false, now); CopyHistories copies each listed file that exists into
            // the chosen folder under its own name, DeleteHistories deletes each that exists.
            var settings = new PrintHistory { LayoutFolder = Path.Combine(folder, "Layout") };
            Directory.CreateDirectory(settings.LayoutFolder);
            string history = settings.GetLayoutHistory(new DateTime(2024, 1, 1));
            System.IO.File.WriteAllText(history, "2024/01/01,Label.mllayx,1");
            string backUp = Path.Combine(folder, "BackUp");
            Directory.CreateDirectory(backUp);

            foreach (string path in settings.GetLayoutHistories(false, DateTime.Now))
            {
                if (System.IO.File.Exists(path)) System.IO.File.Copy(path, Path.Combine(backUp, Path.GetFileName(path)), true);
            }
            Assert.Equal("2024/01/01,Label.mllayx,1", System.IO.File.ReadAllText(Path.Combine(backUp, "20240101.csv")));

            foreach (string path in settings.GetLayoutHistories(false, DateTime.Now))
            {
                if (System.IO.File.Exists(path)) System.IO.File.Delete(path);
            }
            Assert.False(System.IO.File.Exists(history));
        }

        [Fact]
        public void StartWithPasswordSkippedGetsItsEditionFromTheLicenceAuthorisation()
        {
            // As the constructor and Initialize leave it on an installed Standard machine with no licence file.
            var app = (AppManager)FormatterServices.GetUninitializedObject(typeof(AppManager));
            app.ApplicationType = EnumApplicationType.MLMaintenance;
            typeof(ManagerBase).GetField("m_eOperateEdition", Private).SetValue(app, EnumOperateEdition.NotAllow);
            app.CommonSettings = new CommonSettings { Edition = EnumEdition.Standard };

            // /s (/ss): CheckPasswordAuthentication calls AuthorizeBoot(true), which returns before any licence
            // authorisation and leaves the edition NotAllow, which CanStartUpEdition refuses. The start then authorises
            // the licence: the maintenance program runs as the install edition (no licence is asked of it, as after
            // the password), and the edition check passes.
            Assert.Equal(EnumResult.OK, app.AuthorizeLicenseAndErrorCheck());
            Assert.Equal(EnumOperateEdition.Standard, app.OperateEdition);
            Assert.True(app.CanStartUpEdition(out string error), error);
        }
    }
}
