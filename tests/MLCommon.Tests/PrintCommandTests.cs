using System;
using System.IO;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Printer;
using Xunit;

namespace MLCommon.Tests
{
    /// <summary>
    /// The parts of the printer command for a label. The body of a text or barcode object is built by
    /// BodyCommandBuilder.BuildCommad from a DesignObject and the DesignSettings, which cannot be created under
    /// Mono (BitmapSource and PrintTicket fields); these tests take the rules that command is made of: the job
    /// commands around the body, an object's position, and the bytes of its data.
    /// </summary>
    public class PrintCommandTests
    {
        [Fact]
        public void JobCommandsOfAPrintAreTakenFromThePrinterInfoByTheChosenOptions()
        {
            var info = PrinterInfo.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Printer", "LabelPrinter203.dat"), FileFormat.Binary);

            info.HeaderCommands.GetCommand(EnumBaseCommandType.Standard, true, false, false, false, false, false, false, false, false, false, false, out BaseCommand[] header, out int headerBlocks);
            info.FooterCommands.GetCommand(EnumBaseCommandType.Standard, true, false, false, false, false, false, false, false, false, false, false, out BaseCommand[] footer, out int footerBlocks);

            Assert.Equal(new[] { "{^A^A1[SizeYdot][SizeXdot]", "^CS[Speed]" }, header.Select(command => command.Command));
            Assert.Equal(new[] { "^Q[Qty]^Z}" }, footer.Select(command => command.Command));
            Assert.Equal(1, headerBlocks + footerBlocks);
        }

        // A design rotation of 90 degrees turns the object counter-clockwise on the label (y grows downwards).
        [Theory]
        [InlineData(EnumRotation.Rotation0, 150, 100)]
        [InlineData(EnumRotation.Rotation90, 100, 50)]
        [InlineData(EnumRotation.Rotation180, 50, 100)]
        [InlineData(EnumRotation.Rotation270, 100, 150)]
        public void ObjectPositionTurnsAboutItsBasePoint(EnumRotation rotation, int x, int y)
        {
            Assert.Equal(new IntPoint(x, y), BodyCommandBuilder.TransformPoint(rotation, new IntPoint(100, 100), new IntPoint(150, 100)));
        }

        [Fact]
        public void TextAndBarcodeDataBecomeTheBytesOfTheCommand()
        {
            Encoding shiftJis = Encoding.GetEncoding("shift_jis");

            // Text in the printer's code page, with a run of hex bytes between \x04 and \x05.
            Assert.Equal(new byte[] { 0x41, 0x82, 0xA0, 0x0D, 0x42 }, CommandBuilder.GetByteData("A\u3042\u00040D\u0005B", shiftJis));
            // GS1-128 data: the AI marks become brackets where the printer takes them, else they are dropped.
            Assert.Equal("(01)04912345678904", Encoding.ASCII.GetString(CommandBuilder.GetByteData("\u000701\u000804912345678904", shiftJis, true)));
            Assert.Equal("0104912345678904", Encoding.ASCII.GetString(CommandBuilder.GetByteData("\u000701\u000804912345678904", shiftJis)));
        }
    }
}
