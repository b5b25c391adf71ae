using System;
using System.Reflection;
using System.Runtime.Serialization;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.MLDesign.App.Data;
using Xunit;
using AppManager = TELRIVIA.MLV5.MLDesign.App.Manager;
using CommonManager = TELRIVIA.MLV5.Manager;
using DesignManager = TELRIVIA.MLV5.MLDesign.Manager;
using FileManager = TELRIVIA.MLV5.MLDesign.File.Manager;
using FileManagerBase = TELRIVIA.MLV5.Common.File.ManagerBase;

namespace MLDesign.Tests
{
    /// <summary>
    /// A new file takes its file format from the option's default layout (File.Manager.ApplyDefaultFileVersion, run
    /// by CreateLayout, CreateHeadTail and CreateGlobal). A new layout's input settings reach WPF colours, so the
    /// file is made as CreateGlobal makes it. The managers derive from WPF elements and their singletons build WPF
    /// resources, so the two singletons are set up uninitialised here with only the option data that run reads.
    /// </summary>
    [Collection("Managers")]
    public class NewFileFormatTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private const BindingFlags PrivateStatic = BindingFlags.NonPublic | BindingFlags.Static;

        public void Dispose()
        {
            typeof(DesignManager).GetField("m_oInstance", PrivateStatic).SetValue(null, null);
            typeof(CommonManager).GetField("m_oInstance", PrivateStatic).SetValue(null, null);
        }

        [Fact]
        public void NewFileIsAnMLV6FileThatTheMLV6RulesHoldFor()
        {
            var app = (AppManager)FormatterServices.GetUninitializedObject(typeof(AppManager));
            typeof(AppManager).GetField("m_oOption", Private).SetValue(app, new Option());
            var design = FormatterServices.GetUninitializedObject(typeof(DesignManager));
            typeof(DesignManager).GetField("m_oApp", Private).SetValue(design, app);
            typeof(DesignManager).GetField("m_oInstance", PrivateStatic).SetValue(null, design);
            var common = FormatterServices.GetUninitializedObject(typeof(CommonManager));
            typeof(CommonManager).GetProperty("PrivateApp", Private).SetValue(common, app);
            typeof(CommonManager).GetField("m_oInstance", PrivateStatic).SetValue(null, common);

            var global = new MLFile(EnumFileType.Global);
            var file = FormatterServices.GetUninitializedObject(typeof(FileManager));
            typeof(FileManager).GetMethod("ApplyDefaultFileVersion", Private).Invoke(file, new object[] { global });

            Assert.Equal(EnumMLFileFormat.MLV6, global.FileInfoSettings.FileFormat);
            Assert.Equal("MLV6", global.CreatorProductName);
            Assert.Equal(MLFile.ApplicationFileVersionMLV6, global.MLFileVersion);
            Assert.True(FileManagerBase.IsMLFileVersionAtLeast(global, 1, EnumMLFileFormat.MLV6));
            Assert.True(global.ShouldSerializeMLFileVersion());
        }
    }
}
