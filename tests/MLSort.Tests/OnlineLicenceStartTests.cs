using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.Common.Transfer.Error;
using AppManager = TELRIVIA.MLV5.MLSort.App.Manager;
using Xunit;

namespace MLSort.Tests
{
    /// <summary>
    /// MLSort's start with an online licence, from the settings it has loaded to the licence check (App.xaml.cs:
    /// SetSasClpManager, then AuthorizeLicenseAndErrorCheck, whose AuthorizeLicense decides whether the licence-check
    /// dialog opens). The check reads the licence and server settings from their files in the machine-wide data
    /// folder (CommonApplicationData\TELRIVIA, /usr/share/TELRIVIA under Mono), which no setting moves: the test writes
    /// them there and puts back what stood there before. The manager's constructor loads its WPF string dictionary,
    /// which Mono cannot run, so the test takes the manager without it, with the fields the start sets.
    /// </summary>
    public class OnlineLicenceStartTests : IDisposable
    {
        private static readonly string[] SettingsFiles =
            new[] { typeof(LicenseAuthenticationSettings), typeof(ServerConnectionSettings), typeof(DeviceInfo) }
                .Select(type => (string)type.GetProperty("FilePath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
                .ToArray();
        private readonly byte[][] before = SettingsFiles.Select(path => File.Exists(path) ? File.ReadAllBytes(path) : null).ToArray();
        private readonly string folder = Path.GetDirectoryName(SettingsFiles[0]);
        private readonly bool folderExisted;

        public OnlineLicenceStartTests()
        {
            folderExisted = Directory.Exists(folder);
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            for (int i = 0; i < SettingsFiles.Length; i++)
            {
                if (before[i] != null) File.WriteAllBytes(SettingsFiles[i], before[i]);
                else File.Delete(SettingsFiles[i]);
            }
            if (!folderExisted && !Directory.EnumerateFileSystemEntries(folder).Any()) Directory.Delete(folder);
        }

        /// <summary>An address on this machine where nothing listens.</summary>
        private static string UnusedLocalAddress()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://localhost:" + port + "/";
        }

        /// <summary>Saves settings; Save writes the file, then grants the Users group access, which Mono (no Windows ACLs) refuses.</summary>
        private static void Save(Action save)
        {
            try { save(); }
            catch (PlatformNotSupportedException) { }
        }

        [Fact]
        public void OnlineLicenceStartAuthenticatesThroughTheCloudClientAndIsRefusedWithoutTheServer()
        {
            // As the wizard saves an online licence on a SAS server.
            var licence = new LicenseAuthenticationSettings { License = LicenseAuthenticationType.Online };
            var server = new ServerConnectionSettings
            {
                ServerType = EnumServerType.SAS,
                ConnectionSettings = new SASConnectionSettings { Address = UnusedLocalAddress(), SasCompanyId = "company", LoginId = "user", Password = "password", DeviceName = "device" },
            };
            Save(licence.Save);
            Save(server.Save);

            var manager = (AppManager)FormatterServices.GetUninitializedObject(typeof(AppManager));
            manager.ApplicationType = EnumApplicationType.MLSort;
            manager.CommonSettings = new CommonSettings();
            manager.SetOperateEdition(EnumOperateEdition.NotAllow);
            manager.ServerConnectionSettings = server;
            manager.LicenseAuthenticationSettings = licence;

            manager.SetSasClpManager();
            Assert.NotNull(manager.SasClpManager);

            EnumResult result = manager.AuthorizeLicense(out EnumOperateEdition edition, out EnumLicenseAuthResult authResult, out AuthenticationErrorData _);

            // The request went out through the client and found no server; the start opens the licence-check dialog.
            Assert.IsType<WebException>(manager.SasClpManager.GetSasAccessException);
            Assert.Equal(EnumResult.Error, result);
            Assert.Equal(EnumLicenseAuthResult.OnlineAuthFailed, authResult);
            Assert.False(AuthenticateBase.IsOperateEdition(edition));
        }
    }
}
