using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml.Linq;
using Telrivia.MultiLabelist.LayoutFile;
using Telrivia.MultiLabelist.PrinterFile;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.MLConvert.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.MLConvert.App.Data;
using TELRIVIA.MLV5.MLConvert.MLConvert;
using Xunit;
using AppManager = TELRIVIA.MLV5.MLConvert.App.Manager;
using ConvertManager = TELRIVIA.MLV5.MLConvert.MLConvert.Manager;
using FileLibrary = TELRIVIA.MLV5.Common.File.Library;

namespace MLConvert.Tests
{
    public class ConvertTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        private readonly string folder = Path.Combine(Path.GetTempPath(), "MLConvert.Tests." + Guid.NewGuid().ToString("N"));
        private readonly string configHome;
        private readonly List<IntPtr> natives = new List<IntPtr>();

        public ConvertTests()
        {
            Directory.CreateDirectory(folder);
            // MLConvert.Option.xml lives in the user's application data folder; under Mono that folder follows
            // XDG_CONFIG_HOME, which the test points at a temporary folder.
            configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            Directory.Delete(folder, true);
            natives.ForEach(Marshal.FreeHGlobal);
        }

        // The managers build their string dictionaries (WPF) in their constructors; the jobs under test don't read them.
        private static T Uninitialized<T>() => (T)FormatterServices.GetUninitializedObject(typeof(T));

        // A zeroed native object of the MLV4 reader (freed with the test), and the reader's wrapper over it.
        private unsafe T* Native<T>(int size = 0) where T : unmanaged
        {
            size = Math.Max(size, sizeof(T));
            IntPtr native = Marshal.AllocHGlobal(size);
            natives.Add(native);
            Marshal.Copy(new byte[size], 0, native, size);
            return (T*)native;
        }

        private static T Wrap<T>(params object[] args) =>
            (T)typeof(T).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance)[0].Invoke(args);

        private static MLFileConverter NewConverter() =>
            new MLFileConverter(null, new Option(), (b, p, t) => p + "x", p => EnumOutputAction.OverWrite, false, new ConvertedFiles(), false);

        [Fact]
        public void SavedOptionsKeepThePrinterMapping()
        {
            // As the Option dialog's OK does: the edited options become the manager's and are saved; the next start loads them.
            var option = new Option();
            option.Printer.ConvertPrinterList.Add(new PrinterItem { V4PrinterNumber = 3, V4PrinterModel = "Old 3", V5PrinterModel = "NEW-A", IsConvertSpeedAndDepth = true });
            option.Printer.ConvertPrinterList.Add(new PrinterItem { V4PrinterNumber = 7, V4PrinterModel = "Old 7" });
            option.Design.ShapeConvertMethod = EnumShapeConvertMethod.Graphic;
            option.Input.PrintHistoryMethod = EnumPrintHistoryMethod.Disabled;
            option.TaxRates[1].IsFixed = true;
            option.TaxRates[1].TaxRate = 8m;
            var saving = Uninitialized<AppManager>();
            typeof(AppManager).GetField("m_oOption", Private).SetValue(saving, option);
            Assert.True((bool)typeof(AppManager).GetMethod("SaveOptionData", Private).Invoke(saving, null));

            var loading = Uninitialized<AppManager>();
            Assert.True(loading.LoadOptionData(out string error), error);

            var printers = loading.OptionData.Printer.ConvertPrinterList;
            Assert.Equal(new uint[] { 3, 7 }, printers.Select(p => p.V4PrinterNumber));
            Assert.Equal(new[] { "NEW-A", null }, printers.Select(p => p.V5PrinterModel));
            Assert.Equal(new[] { true, false }, printers.Select(p => p.IsConvertSpeedAndDepth));
            Assert.True(printers.HasPrinter(7));
            Assert.Equal(EnumShapeConvertMethod.Graphic, loading.OptionData.Design.ShapeConvertMethod);
            Assert.Equal(EnumPrintHistoryMethod.Disabled, loading.OptionData.Input.PrintHistoryMethod);
            Assert.Equal(8m, loading.OptionData.TaxRates[1].TaxRate);
            Assert.Equal(Option.ApplicationFileVersion, loading.OptionData.FileVersion);
        }

        [Fact]
        public void NoOptionFileLoadsAsNoOptions()
        {
            // No MLConvert.Option.xml yet: the load succeeds with no options (the main window then opens the Option
            // dialog; an unattended run ends with exit code 13).
            var manager = Uninitialized<AppManager>();
            Assert.True(manager.LoadOptionData(out _));
            Assert.Null(manager.OptionData);
        }

        [Fact]
        public void FileExistsQuestionIsAnsweredOverSharedMemory()
        {
            // MLDesign (MLV4FileConvertLog) makes the shared memory and passes its names to MLConvert.exe as /m /i /s /r.
            string existing1 = Path.Combine(folder, "a.mllay");
            string existing2 = Path.Combine(folder, "b.mllay");
            File.WriteAllText(existing1, "");
            File.WriteAllText(existing2, "");
            using (var design = new ProcessCommunication())
            using (var convert = new ProcessCommunication(design.MutexName, design.InfoMapName, design.SendMapName, design.RecvMapName))
            {
                var manager = Uninitialized<ConvertManager>();
                typeof(ConvertManager).GetField("m_oProcComm", Private).SetValue(manager, convert);
                var askFile = typeof(ConvertManager).GetMethod("AutoCheckFile", Private);

                string question = null;
                var designSide = new Thread(() =>
                {
                    // MLDesign's loop: read the request, show the overwrite dialog, send its choice back.
                    string message;
                    while (!design.RecvMessage(out message)) Thread.Sleep(5);
                    question = message;
                    string[] fields = message.Split('\t');
                    var choice = new OutPutFile { OutPutFileFullPath = fields[1], OutPutAction = EnumOutputAction.Skip, IsOutPutAllFile = true };
                    design.SendMessage(FileLibrary.CreateFilenameCheckResponse(EnumResult.OK, choice));
                });
                designSide.Start();

                Assert.Equal(EnumOutputAction.Skip, askFile.Invoke(manager, new object[] { existing1 }));
                designSide.Join();
                Assert.Equal(new[] { "OUT", existing1 }, question.Split('\t'));

                // "For all files": the next existing file gets the same answer without a question.
                Assert.Equal(EnumOutputAction.Skip, askFile.Invoke(manager, new object[] { existing2 }));
                Assert.False(design.RecvMessage(out _));
                // A file that isn't there yet is written without asking.
                Assert.Equal(EnumOutputAction.OverWrite, askFile.Invoke(manager, new object[] { Path.Combine(folder, "new.mllay") }));
            }
        }

        [Fact]
        public void ReplyToAnotherFileIsNotTakenAsTheAnswer()
        {
            string existing = Path.Combine(folder, "a.mllay");
            File.WriteAllText(existing, "");
            using (var design = new ProcessCommunication())
            using (var convert = new ProcessCommunication(design.MutexName, design.InfoMapName, design.SendMapName, design.RecvMapName))
            {
                var manager = Uninitialized<ConvertManager>();
                typeof(ConvertManager).GetField("m_oProcComm", Private).SetValue(manager, convert);
                var designSide = new Thread(() =>
                {
                    string message;
                    while (!design.RecvMessage(out message)) Thread.Sleep(5);
                    var choice = new OutPutFile { OutPutFileFullPath = Path.Combine(folder, "other.mllay"), OutPutAction = EnumOutputAction.OverWrite };
                    design.SendMessage(FileLibrary.CreateFilenameCheckResponse(EnumResult.OK, choice));
                });
                designSide.Start();

                // An answer MLConvert can't match to its question skips the file (and the later ones).
                Assert.Equal(EnumOutputAction.Skip, typeof(ConvertManager).GetMethod("AutoCheckFile", Private).Invoke(manager, new object[] { existing }));
                designSide.Join();
            }
        }

        [Fact]
        public void UnreadableOldFilesEndAsFileOpenErrors()
        {
            // The MLV4 reader can't read these files; the converter reports them as not openable (an unattended
            // run is stopped before, with exit code 10, by the same reader).
            string layout = Path.Combine(folder, "label.mllay");
            string sort = Path.Combine(folder, "sort.mlden");
            File.WriteAllBytes(layout, new byte[] { 1, 2, 3 });
            File.WriteAllBytes(sort, new byte[] { 1, 2, 3 });
            Func<string, string, TELRIVIA.MLV5.EnumFileType, string> outputPath = (b, p, t) => p + "x";
            Func<string, EnumOutputAction> ask = p => EnumOutputAction.OverWrite;
            string currentDirectory = Environment.CurrentDirectory;

            var converter = new MLFileConverter(null, new Option(), outputPath, ask, false, new ConvertedFiles(), false);
            Assert.Equal(EnumConvertResult.Error, converter.ConvertLayoutFile(layout, ""));
            Assert.Equal(EnumProgressErrorCause.E_FileOpen, converter.ProgressErrorCause);
            Assert.Equal(currentDirectory, Environment.CurrentDirectory);

            converter = new MLFileConverter(null, new Option(), outputPath, ask, false, new ConvertedFiles(), false);
            Assert.Equal(EnumConvertResult.Error, converter.ConvertSortFile(sort));
            Assert.Equal(EnumProgressErrorCause.E_FileOpen, converter.ProgressErrorCause);

            // A missing file is reported the same way.
            Assert.Equal(EnumConvertResult.Error, converter.ConvertLayoutFile(Path.Combine(folder, "none.mllay"), ""));
            Assert.Equal(EnumProgressErrorCause.E_FileOpen, converter.ProgressErrorCause);
        }

        [Fact]
        public unsafe void PrintModeIsConvertedFromTheReadersPrintableValues()
        {
            // The MLV4 reader's object (here a red area) hands its native int out as PrintableTypes: only Tax (-2),
            // Condition (-1), Hide (0) and Printing (1) can come back.
            var convertPrintMode = typeof(MLFileConverter).GetMethod("ConvertPrintMode", BindingFlags.NonPublic | BindingFlags.Static);
            CLayoutRed* native = (CLayoutRed*)Marshal.AllocHGlobal(sizeof(CLayoutRed));
            try
            {
                *native = default(CLayoutRed);
                var red = (LayoutRed)typeof(LayoutRed).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(CLayoutRed*) }, null)
                    .Invoke(new object[] { (IntPtr)native });
                Func<int, object> convert = value =>
                {
                    native->Base.m_iPrintable = value;
                    return convertPrintMode.Invoke(null, new object[] { red.Printable });
                };
                Assert.Equal(EnumPrintMode.Print, convert(1));
                Assert.Equal(EnumPrintMode.NotPrint, convert(0));
                Assert.Equal(EnumPrintMode.Condition, convert(-1));
                Assert.Equal(EnumPrintMode.Condition, convert(-2));

                // So only Tax and Condition objects read a check table, and only theirs are collected as global tables.
                var main = Native<CLayoutMainData>();
                main->LayoutMain = Native<CLayoutData>();
                var node = &main->LayoutMain->m_pLayoutObjects.m_pNodeHead;
                foreach (int value in new[] { -2, -1, 0, 1 })
                {
                    var obj = Native<CLayoutRed>();
                    obj->Base.Base.m_pClass = CLayoutRed.GetThisClass();
                    obj->Base.m_iPrintable = value;
                    obj->Base.m_iCheckTableType = (int)ReferenceLocationTypes.Global;
                    IntPtr name = Marshal.StringToHGlobalAnsi(Path.Combine(folder, value + ".mlchk"));
                    natives.Add(name);
                    obj->Base.Fields.m_strCheckTableFileName.m_pszData = (sbyte*)name;
                    *node = Native<UnsafeNative.CObList.CNode>();
                    (*node)->data = &obj->Base.Base;
                    node = &(*node)->pNext;
                }
                var files = (string[])typeof(MLFileConverter).GetMethod("GetGlobalCheckTableFiles", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(string), typeof(LayoutMainData) }, null)
                    .Invoke(null, new object[] { Path.Combine(folder, "label.mllay"), Wrap<LayoutMainData>((IntPtr)main) });
                Assert.Equal(new[] { "-2", "-1" }, files.Select(Path.GetFileNameWithoutExtension));
            }
            finally
            {
                Marshal.FreeHGlobal((IntPtr)native);
            }
        }

        [Fact]
        public void ConverterCausesHaveTheirOwnStatusText()
        {
            // IMConvert and PrinterConvert show GetStatusDetailString's text for the causes they report ("Sts." and the
            // cause name, e.g. Warn or ColorDesignSettingConvert for a file saved with warnings). Its dictionary is
            // WPF XAML, so it is read here as the XML it is.
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(folder, "012_TELRIVIAMLV5")))
            {
                folder = Path.GetDirectoryName(folder);
            }
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            var texts = XDocument.Load(Path.Combine(folder, "012_TELRIVIAMLV5", "src", "Common", "MLConvert", "String.xaml")).Root
                .Elements().ToDictionary(e => (string)e.Attribute(x + "Key"), e => e.Value);

            var causes = Enum.GetValues(typeof(EnumProgressErrorCause)).Cast<EnumProgressErrorCause>()
                .Where(c => c > EnumProgressErrorCause.E_Exception).ToList();
            Assert.Contains(EnumProgressErrorCause.Warn, causes);
            Assert.Contains(EnumProgressErrorCause.ColorDesignSettingConvert, causes);
            foreach (var cause in causes)
            {
                Assert.True(texts.TryGetValue("Sts." + cause, out string text), cause.ToString());
                Assert.NotEqual(texts["Sts.E_Exception"], text);
            }
        }

        [Fact]
        public unsafe void HeaderAndTailAtEachSortCutStayAtEachSortCut()
        {
            // Printing puts a SortingCut header and tail around each sorting cut (Row would be around every record).
            var main = Native<CLayoutMainData>();
            main->LayoutMain = Native<CLayoutData>();
            main->LayoutPrintMain = Native<CLayoutPrnProp>();
            main->LayoutPrintMain->m_iHeadTailPrintMode = (int)HeadTailPrintModes.EverySortCut;
            var settings = new HeaderTailSettings();
            var args = new object[] { Wrap<LayoutMainData>((IntPtr)main), settings };
            typeof(MLFileConverter).GetMethod("ConvertHeaderTailSettings", Private).Invoke(NewConverter(), args);
            settings = (HeaderTailSettings)args[1];
            Assert.Equal(EnumHeaderOutputTiming.SortingCut, settings.HeaderOutputTiming);
            Assert.Equal(EnumTailOutputTiming.SortingCut, settings.TailOutputTiming);
        }

        [Fact]
        public unsafe void InputFieldTablesKeepTheirReference()
        {
            // As the variable converter: a layout's local table stays Local (MLEdit reads the layout's own tables);
            // a global table, and any table of a sort file, is Global (MLEdit loads its table file). The table here
            // has no name, so a warning is logged: its text is looked up through the application's Manager.
            var instance = typeof(TELRIVIA.MLV5.MLConvert.Manager).GetField("m_oInstance", BindingFlags.NonPublic | BindingFlags.Static);
            instance.SetValue(null, Uninitialized<TELRIVIA.MLV5.MLConvert.Manager>());
            Func<MLFileConverter.EnumConvertFileType, ReferenceLocationTypes, EnumTableReference> convert = (fileType, tableType) =>
            {
                var edit = Native<CInputEdit>(1024);
                *(int*)((byte*)edit + 204) = (int)TableViewTypes.EditConversion;
                *(int*)((byte*)edit + 208) = (int)tableType;
                var converter = NewConverter();
                typeof(MLFileConverter).GetField("m_eConvertFileType", Private).SetValue(converter, fileType);
                var settings = new TableDisplaySettings();
                var args = new object[] { Wrap<InputEdit>((IntPtr)edit), false, EnumVariableReference.Local, "", settings };
                typeof(MLFileConverter).GetMethod("ConvertTableDisplaySettings", Private).Invoke(converter, args);
                return ((TableDisplaySettings)args[4]).TableReference;
            };
            try
            {
                Assert.Equal(EnumTableReference.Local, convert(MLFileConverter.EnumConvertFileType.Layout, ReferenceLocationTypes.Local));
                Assert.Equal(EnumTableReference.Global, convert(MLFileConverter.EnumConvertFileType.Layout, ReferenceLocationTypes.Global));
                Assert.Equal(EnumTableReference.Global, convert(MLFileConverter.EnumConvertFileType.Sort, ReferenceLocationTypes.Local));

                // A sheet-count field shows its count as the print number, not as an edit view: its edit display is off.
                var sheetCount = Native<CInputEdit>(1024);
                *(int*)((byte*)sheetCount + 240) = (int)EditViewTypes.SheetCount;
                // (The display font, converted after it, needs WPF's fonts, which Mono lacks.)
                var display = Uninitialized<EditDisplaySettings>();
                display.IsEditDisplay = true;
                var error = Record.Exception(() => typeof(MLFileConverter).GetMethod("ConvertEditDisplaySettings", Private)
                    .Invoke(NewConverter(), new object[] { Wrap<InputEdit>((IntPtr)sheetCount), display }));
                Assert.False(display.IsEditDisplay);
                Assert.NotEqual("MLConverterErrorException", error?.InnerException?.GetType().Name);
            }
            finally
            {
                instance.SetValue(null, null);
            }
        }

        [Fact]
        public void TaxRoundingKeepsTheReadersMeaning()
        {
            // The reader's tax rounding names mean what its arithmetic rounding names mean (RoundUp: ROUNDUP,
            // RoundUpNearest: ROUND); its first decimal place rounds to units of 1, as V5's OnePlaceOfDecimals.
            Func<string, object, object> convert = (name, value) =>
                typeof(MLFileConverter).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { value });
            Assert.Equal(EnumTaxRoundType.RoundUp, convert("ConvertTaxRoundType", TaxRoundingTypes.RoundUp));
            Assert.Equal(EnumTaxRoundType.RoundedNearest, convert("ConvertTaxRoundType", TaxRoundingTypes.RoundUpNearest));
            Assert.Equal(EnumTaxRoundPoint.OnePlaceOfDecimals, convert("ConvertTaxRoundPoint", TaxRoundingPointTypes.OneDecimalPlace));
        }

        [Fact]
        public unsafe void QrModel1SecurityQrAndGs1DataMatrixConvert()
        {
            // The layout's barcode kind is a number of the printer's barcode list, which names the reader's type.
            var types = new[] { BarcodeTypes.QR1, BarcodeTypes.SecurityQR, BarcodeTypes.GS1DataMatrix };
            var printer = Native<CPrinterObject>(740);
            var list = (CObArray*)((byte*)printer + 708);
            list->m_pData = (UnsafeNative.CObject**)Native<IntPtr>(IntPtr.Size * types.Length);
            list->m_nSize = types.Length;
            for (int i = 0; i < types.Length; i++)
            {
                var barcode = Native<CPrinterBarcode>();
                barcode->No = i + 1;
                barcode->BarcodeType = (int)types[i];
                list->m_pData[i] = &barcode->Base;
            }
            var converter = NewConverter();
            typeof(MLFileConverter).GetField("m_oPrinterObject", Private).SetValue(converter, Wrap<PrinterObject>((IntPtr)printer, folder));
            var convert = typeof(MLFileConverter).GetMethod("ConvertSymbolTypes", Private);
            Assert.Equal(new[] { EnumSymbolTypes.QrCode_Model1, EnumSymbolTypes.SecurityQr, EnumSymbolTypes.Gs1_DataMatrix },
                new[] { 1, 2, 3 }.Select(kind => (EnumSymbolTypes)convert.Invoke(converter, new object[] { kind })).ToArray());
        }
    }
}
