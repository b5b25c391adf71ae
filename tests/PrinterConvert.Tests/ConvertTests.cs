using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.PrinterConvert.PrinterConvert.UI.View;
using Xunit;
using FileLibrary = TELRIVIA.MLV5.Common.File.Library;
using AppManager = TELRIVIA.MLV5.PrinterConvert.App.Manager;
using OptionSettings = TELRIVIA.MLV5.PrinterConvert.App.OptionSettings;
using PrinterBase = TELRIVIA.MLV5.Common.Printer.ManagerBase;
using PrinterConvertManager = TELRIVIA.MLV5.PrinterConvert.Manager;

namespace PrinterConvert.Tests
{
    /// <summary>
    /// The per-file conversion of PrinterConvertViewModel (ConvertWorker_DoWork → ConvertFile → ConvertLayoutData), with
    /// the printer list read from Printer\ beside the tests (SR408, 8 dots/mm). Under Mono an ML file cannot be saved
    /// (MLFile.ShouldSerializeBackupSettings → File.ManagerBase.IsMLFileVersionAtLeast → TELRIVIA.MLV5.Manager.App,
    /// whose first use creates a WPF FrameworkElement), and the view model's constructor builds its combo-box lists with
    /// DisplayStringAttributeDesign, whose FrameworkElement field Mono cannot load; so the re-targeting is checked on the layout ConvertFile reads and hands to ConvertLayoutData, on a view model
    /// set up through its own properties as the Convert dialog leaves it.
    /// </summary>
    public class ConvertTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        private readonly string folder = Path.Combine(Path.GetTempPath(), "PrinterConvert.Tests." + Guid.NewGuid().ToString("N"));
        private readonly string configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly List<string> log = new List<string>();
        private readonly Func<string, string> getString = key => key;

        public ConvertTests()
        {
            Directory.CreateDirectory(folder);
            // PrinterConvert.Option.xml lives in the user's application data folder, which under Mono follows XDG_CONFIG_HOME.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
            var printers = new TELRIVIA.MLV5.PrinterConvert.Printer.Manager();
            Assert.True(printers.Initialize(out string error), error);
            // PrinterConvert's managers build their string dictionaries (WPF) when the singleton is made: the
            // conversion reads only the file manager (no PrinterConvert.LayoutConvertSettings.xml beside the tests).
            var manager = (PrinterConvertManager)FormatterServices.GetUninitializedObject(typeof(PrinterConvertManager));
            typeof(PrinterConvertManager).GetField("m_oFile", Private).SetValue(manager, FormatterServices.GetUninitializedObject(typeof(TELRIVIA.MLV5.PrinterConvert.File.Manager)));
            typeof(PrinterConvertManager).GetField("m_oPrinter", Private).SetValue(manager, printers);
            typeof(PrinterConvertManager).GetField("m_oInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, manager);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            Directory.Delete(folder, true);
        }

        private static PrinterConvertViewModel LayoutConversion(string targetModel)
        {
            var viewModel = (PrinterConvertViewModel)FormatterServices.GetUninitializedObject(typeof(PrinterConvertViewModel));
            typeof(MainCmdBase).GetField("m_arrCommand", Private).SetValue(viewModel, new List<RibbonCommand>());
            viewModel.ConvertTarget = EnumConvertTarget.Layout;
            viewModel.LayoutTargetPrinter = new TargetPrinter(targetModel, targetModel);
            return viewModel;
        }

        private EnumProgressErrorCause? ConvertLayoutData(PrinterConvertViewModel viewModel, ref MLFile layout)
        {
            var arguments = new object[] { Path.Combine(folder, "label.mllayx"), layout, getString, log };
            var cause = (EnumProgressErrorCause?)typeof(PrinterConvertViewModel).GetMethod("ConvertLayoutData", Private).Invoke(viewModel, arguments);
            layout = (MLFile)arguments[1];
            return cause;
        }

        // A layout for a 12 dots/mm printer, read as ConvertFile reads the listed file.
        private MLFile LayoutFor12DotsPerMm()
        {
            string path = Path.Combine(folder, "label.mllayx");
            File.WriteAllText(path,
                "<MLFile xmlns=\"http://www.labelmaker.example/MLV5/MLFile\"><DesignSettings xmlns=\"TELRIVIA.MLV5.Common.Design.Data\">" +
                "<PrinterModel>SR412</PrinterModel><PrinterDpm>12</PrinterDpm><SheetSettings><SheetWidth>50</SheetWidth><SheetHeight>30</SheetHeight></SheetSettings>" +
                "<PrintDetailSettings><LabelGapV>36</LabelGapV></PrintDetailSettings></DesignSettings></MLFile>");
            FileStream stream = FileLibrary.OpenMLFile(path, EnumOpenMode.Edit, out string error);
            try
            {
                MLFile layout = FileLibrary.LoadMLFile(stream, out error);
                Assert.True(layout != null, error);
                return layout;
            }
            finally
            {
                FileLibrary.CloseMLFile(stream);
            }
        }

        [Fact]
        public void LayoutIsRetargetedToAnotherPrinterWithTheOptionsGiven()
        {
            var printer = PrinterBase.GetPrinter("SR408").PrinterInfo;
            var viewModel = LayoutConversion("SR408");
            viewModel.IsPrintSpeed = true;
            viewModel.LayoutTargetPrinterSpeeds = printer.Speeds.Last();
            viewModel.IsPrintDepth = true;
            viewModel.LayoutTargetPrinterDepths = printer.Depths.First();
            viewModel.IsPrintOffsetH = true;
            viewModel.PrintOffsetH = 1.5f;
            viewModel.PrintOffsetHType = EnumConvertPrintOffsetType.ReplaceLayout;
            viewModel.IsSensorType = true;
            viewModel.SensorType = EnumSensorTypes.IMarkLabel;
            viewModel.IsDefaultPrinter = true;
            viewModel.DefaultPrinterItem = "Shipping";
            MLFile layout = LayoutFor12DotsPerMm();

            Assert.Null(ConvertLayoutData(viewModel, ref layout));

            DesignSettings design = layout.DesignSettings;
            Assert.Equal("SR408", design.PrinterModel);
            Assert.Equal(8, design.PrinterDpm);
            Assert.Equal(24, design.PrintDetailSettings.LabelGapV);     // the layout's dots follow the new density
            Assert.True(design.PrintDetailSettings.HasSpeed);
            Assert.Equal(printer.Speeds.Last().Speed, design.PrintDetailSettings.Speed);
            Assert.True(design.PrintDetailSettings.HasDepth);
            Assert.Equal(printer.Depths.First().Depth, design.PrintDetailSettings.Depth);
            Assert.Equal(12, design.PrintDetailSettings.OffsetH);      // 1.5 mm at 8 dots/mm
            Assert.Equal(EnumSensorTypes.IMarkLabel, design.SheetSettings.SensorType);
            Assert.Equal("Shipping", layout.DefaultPrinter);
        }

        [Fact]
        public void TargetPrinterMissingFromThePrinterListLeavesTheLayoutUnconverted()
        {
            MLFile layout = LayoutFor12DotsPerMm();

            // PrinterCheck1 is one of the causes ConvertFile returns without saving.
            Assert.Equal(EnumProgressErrorCause.PrinterCheck1, ConvertLayoutData(LayoutConversion("XX999"), ref layout));
            Assert.Equal("SR412", layout.DesignSettings.PrinterModel);
            Assert.Equal(36, layout.DesignSettings.PrintDetailSettings.LabelGapV);

            // The Convert dialog's density and density range lists for such a target are rebuilt empty.
            var viewModel = LayoutConversion("XX999");
            viewModel.LayoutTargetPrinterDepthsList = new ObservableCollection<Depths>();
            viewModel.LayoutTargetPrinterDepthRangesList = new ObservableCollection<DepthRanges>();
            foreach (string rebuild in new[] { "CreateLayoutPrinterDepths", "CreateLayoutPrinterDepthRanges" })
            {
                typeof(PrinterConvertViewModel).GetMethod(rebuild, Private).Invoke(viewModel, new object[] { viewModel.LayoutTargetPrinter });
            }
            Assert.Empty(viewModel.LayoutTargetPrinterDepthsList);
            Assert.Empty(viewModel.LayoutTargetPrinterDepthRangesList);
        }

        [Fact]
        public void FileThatIsNotALayoutIsReportedAsUnreadable()
        {
            var viewModel = LayoutConversion("SR408");
            var convertFile = typeof(PrinterConvertViewModel).GetMethod("ConvertFile", Private);
            string text = Path.Combine(folder, "notes.mllayx");
            File.WriteAllText(text, "not a layout");

            var arguments = new object[] { text, getString, new List<string>(), log, null };
            Assert.Equal(EnumProgressErrorCause.E_FileOpen, convertFile.Invoke(viewModel, arguments));
            Assert.NotEmpty((string)arguments[4]);
            Assert.Equal("not a layout", File.ReadAllText(text));

            // A listed file whose folder has gone is reported as a folder it cannot write to.
            arguments = new object[] { Path.Combine(folder, "gone", "label.mllayx"), getString, new List<string>(), log, null };
            Assert.Equal(EnumProgressErrorCause.E_OutPathError, convertFile.Invoke(viewModel, arguments));
        }

        [Fact]
        public void SavedOptionsKeepTheRecaptureMethod()
        {
            // As the Option dialog's OK does: the edited options become the manager's and are saved; the next start loads them.
            var saving = (AppManager)FormatterServices.GetUninitializedObject(typeof(AppManager));
            var options = new OptionSettings();
            options.TelriviaToColorConvertSettings.RecaptureMethod = EnumRecaptureMethod.FullColor;
            typeof(AppManager).GetField("m_oOptionSettings", Private).SetValue(saving, options);
            Assert.True((bool)typeof(AppManager).GetMethod("SaveOptionData", Private).Invoke(saving, null));

            var loading = (AppManager)FormatterServices.GetUninitializedObject(typeof(AppManager));
            var arguments = new object[] { null };
            Assert.True((bool)typeof(AppManager).GetMethod("LoadOptionData", Private).Invoke(loading, arguments), (string)arguments[0]);
            Assert.Equal(EnumRecaptureMethod.FullColor, loading.OptionSettings.TelriviaToColorConvertSettings.RecaptureMethod);
        }
    }
}
