using System;
using System.Reflection;
using System.Runtime.Serialization;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.MLDesign.App.Data;
using AppManager = TELRIVIA.MLV5.MLDesign.App.Manager;
using CommonManager = TELRIVIA.MLV5.Manager;
using DesignManager = TELRIVIA.MLV5.MLDesign.Manager;
using FileManager = TELRIVIA.MLV5.MLDesign.File.Manager;

namespace MLDesign.Tests
{
    /// <summary>
    /// A new file as MLDesign makes it: File.Manager.ApplyDefaultFileVersion (run by CreateLayout, CreateHeadTail and
    /// CreateGlobal) gives it the option's default format, and the file manager holds it. The managers derive from WPF
    /// elements and their singletons build WPF resources, so the MLDesign and MLCommon singletons are set up
    /// uninitialised with only the option data that run reads, and cleared again on Dispose.
    /// </summary>
    public abstract class NewFileManagers : IDisposable
    {
        protected const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        protected const BindingFlags PrivateStatic = BindingFlags.NonPublic | BindingFlags.Static;

        protected static MLFile OpenNewFile(EnumFileType eFileType)
        {
            var app = (AppManager)FormatterServices.GetUninitializedObject(typeof(AppManager));
            typeof(AppManager).GetField("m_oOption", Private).SetValue(app, new Option());
            var design = FormatterServices.GetUninitializedObject(typeof(DesignManager));
            typeof(DesignManager).GetField("m_oApp", Private).SetValue(design, app);
            typeof(DesignManager).GetField("m_oInstance", PrivateStatic).SetValue(null, design);
            var common = FormatterServices.GetUninitializedObject(typeof(CommonManager));
            typeof(CommonManager).GetProperty("PrivateApp", Private).SetValue(common, app);
            typeof(CommonManager).GetField("m_oInstance", PrivateStatic).SetValue(null, common);

            var file = FormatterServices.GetUninitializedObject(typeof(FileManager));
            var mlFile = new MLFile(eFileType);
            typeof(FileManager).GetMethod("ApplyDefaultFileVersion", Private).Invoke(file, new object[] { mlFile });
            typeof(FileManager).GetField("m_oMLFile", Private).SetValue(file, mlFile);
            typeof(DesignManager).GetField("m_oFile", Private).SetValue(design, file);
            return mlFile;
        }

        public void Dispose()
        {
            typeof(DesignManager).GetField("m_oInstance", PrivateStatic).SetValue(null, null);
            typeof(CommonManager).GetField("m_oInstance", PrivateStatic).SetValue(null, null);
        }
    }
}
