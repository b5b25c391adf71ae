using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using TELRIVIA.MLV5.MLSort.App.Data;
using Xunit;
using AppManager = TELRIVIA.MLV5.MLSort.App.Manager;
using SortManager = TELRIVIA.MLV5.MLSort.Manager;

namespace MLSort.Tests
{
    /// <summary>
    /// The auto-save option page edits Option.AutoSave (its DataContext); the Option dialog's OK hands the edited
    /// options to App.Manager.SaveOptionData, the next start loads them (LoadOptionData), and File.Manager's
    /// IsAutoSave/AutoSaveInterval, which File.AutoSave's timer reads, take them from Manager.App.OptionData.
    /// The managers' constructors build WPF resources, so they are made without them.
    /// </summary>
    public class AutoSaveOptionTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        private readonly string folder = Path.Combine(Path.GetTempPath(), "MLSort.Tests." + Guid.NewGuid().ToString("N"));
        private readonly string configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public AutoSaveOptionTests()
        {
            // MLSort.Option.xml lives in the user's application data folder, which under Mono follows XDG_CONFIG_HOME.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            typeof(SortManager).GetField("m_oInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void AutoSaveOptionSavedIsWhatTheFileManagerReadsAfterTheNextStart()
        {
            var edited = new Option();
            edited.AutoSave.AutoSave = false;
            edited.AutoSave.AutoSaveInterval = 7;
            var saving = (AppManager)FormatterServices.GetUninitializedObject(typeof(AppManager));
            Assert.True((bool)typeof(AppManager).GetMethod("SaveOptionData", Private).Invoke(saving, new object[] { edited }));

            var loading = (AppManager)FormatterServices.GetUninitializedObject(typeof(AppManager));
            var arguments = new object[] { null };
            Assert.True((bool)typeof(AppManager).GetMethod("LoadOptionData", Private).Invoke(loading, arguments), (string)arguments[0]);
            var root = FormatterServices.GetUninitializedObject(typeof(SortManager));
            typeof(SortManager).GetField("m_oApp", Private).SetValue(root, loading);
            typeof(SortManager).GetField("m_oFile", Private).SetValue(root, FormatterServices.GetUninitializedObject(typeof(TELRIVIA.MLV5.MLSort.File.Manager)));
            typeof(SortManager).GetField("m_oInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, root);

            Assert.False(SortManager.File.IsAutoSave);
            Assert.Equal(7, SortManager.File.AutoSaveInterval);
        }
    }
}
