using System;
using System.IO;
using System.Reflection;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.XmlBinaryConvert.App;
using Xunit;

namespace XmlBinaryConvert.Tests
{
    /// <summary>
    /// The conversion as Program.Run joins it once the command line is accepted. Program itself can't run here:
    /// its messages come from a WPF resource dictionary (App/StringResource.xaml), which Mono can't load.
    /// </summary>
    public class ConvertTests : IDisposable
    {
        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "XmlBinaryConvert.Tests." + Guid.NewGuid().ToString("N"));

        public ConvertTests()
        {
            Directory.CreateDirectory(m_sFolder);
        }

        public void Dispose() => Directory.Delete(m_sFolder, true);

        private static void Convert(EnumConvertFileType eType, string sPath, EnumConvertMode eMode)
        {
            XmlBinaryConverter oConverter = new XmlBinaryConverter(eType, sPath, eMode, false);
            Assert.True(oConverter.ExistSource);
            Assert.True(oConverter.Overwritable);
            Assert.False(oConverter.SameDestination);

            object oData = oConverter.Load();
            oConverter.ChangeExtension(oData);
            oConverter.Save(oData);
        }

        /// <summary>
        /// The printer list goes to binary and back, its printer-information and icon names rewritten to .bin and back.
        /// </summary>
        [Fact]
        public void PrinterListFileNamesAreRewrittenBothWays()
        {
            string sXml = Path.Combine(m_sFolder, "PrinterList.xml");
            Printers oPrinters = new Printers
            {
                LanguageFile = "PrinterList.lng",
                Printer = new[] { new Printer { PathInfo = new PathInfo { PrinterInfo = "ML100.xml", PrinterIcon = "ML100.png" }, DriverInfo = new DriverInfo { DriverName = "ML-100" } } }
            };
            oPrinters.Save(sXml, FileFormat.XML);
            string sOriginal = File.ReadAllText(sXml);

            Convert(EnumConvertFileType.PrinterList, sXml, EnumConvertMode.XML2Bin);
            string sBin = Path.ChangeExtension(sXml, "bin");
            Assert.Equal("ML100.bin", Printers.Load(sBin, FileFormat.Binary).Printer[0].PathInfo.PrinterInfo);

            File.Delete(sXml);
            Convert(EnumConvertFileType.PrinterList, sBin, EnumConvertMode.Bin2XML);
            Assert.Equal(sOriginal, File.ReadAllText(sXml));
        }

        [Fact]
        public void FontListGoesToBinaryAndBack()
        {
            string sXml = Path.Combine(m_sFolder, "FontList.xml");
            new Fonts { Font = new[] { new Font { FontBasic = new FontBasic { Model = "ML-100", Dpm = 12, Enable = true } } } }.Save(sXml, FileFormat.XML);
            string sOriginal = File.ReadAllText(sXml);

            Convert(EnumConvertFileType.FontList, sXml, EnumConvertMode.XML2Bin);
            File.Delete(sXml);
            Convert(EnumConvertFileType.FontList, Path.ChangeExtension(sXml, "bin"), EnumConvertMode.Bin2XML);

            Assert.Equal(sOriginal, File.ReadAllText(sXml));
        }

        [Fact]
        public void OutputThatExistsOrIsTheSourceIsRefused()
        {
            string sXml = Path.Combine(m_sFolder, "FontList.xml");
            string sBin = Path.ChangeExtension(sXml, "bin");
            File.WriteAllText(sXml, string.Empty);
            File.WriteAllText(sBin, string.Empty);

            Assert.False(new XmlBinaryConverter(EnumConvertFileType.FontList, sXml, EnumConvertMode.XML2Bin, false).Overwritable);
            Assert.True(new XmlBinaryConverter(EnumConvertFileType.FontList, sXml, EnumConvertMode.XML2Bin, true).Overwritable);
            Assert.True(new XmlBinaryConverter(EnumConvertFileType.FontList, sBin, EnumConvertMode.XML2Bin, true).SameDestination);
            Assert.False(new XmlBinaryConverter(EnumConvertFileType.FontList, Path.Combine(m_sFolder, "None.xml"), EnumConvertMode.XML2Bin, false).ExistSource);
        }

        /// <summary>
        /// The parser reads the process's own command line, and its refusal message comes from the WPF dictionary; so this
        /// runs its path rule (exactly one path among the arguments its switches left) on arguments of its own.
        /// </summary>
        [Theory]
        [InlineData("", "", "ML100.xml")]
        [InlineData("", "")]
        [InlineData("", "", "ML100.xml", "ML200.xml")]
        public void ExactlyOnePathIsTaken(params string[] oLeftArguments)
        {
            CommandLineArgsParser oParser = new CommandLineArgsParser();
            string[] oArgs = new string[oLeftArguments.Length + 1];
            oArgs[0] = "XmlBinaryConvert.exe";
            oLeftArguments.CopyTo(oArgs, 1);

            object[] oCall = { oArgs };
            bool bTaken = (bool)typeof(CommandLineArgsParser).GetMethod("ParsePath", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(oParser, oCall);

            Assert.Equal(oLeftArguments.Length == 3, bTaken);
            Assert.Equal(bTaken ? "ML100.xml" : string.Empty, oParser.Path);
        }
    }
}
