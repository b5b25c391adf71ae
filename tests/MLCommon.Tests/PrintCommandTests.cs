using System.Linq;
using System.Text;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Print;
using Xunit;
using ManagerBase = TELRIVIA.MLV5.Common.Printer.ManagerBase;
using Printer = TELRIVIA.MLV5.Common.Printer.Printer;

namespace MLCommon.Tests
{
    /// <summary>
    /// The printer command for a label, with the printer the printer manager reads from Printer\ beside the
    /// program. The body of a text or barcode (BodyCommandBuilder.BuildCommad) cannot be built under Mono: the
    /// Text constructor reads System.Windows.Media.Colors, and DesignObject's X/Y setters and the default
    /// barcode read Manager.App/Manager.Design, whose first use creates a WPF FrameworkElement. These tests take
    /// the job command around the body and the rules the body is made of: an object's position and its data bytes;
    /// a graphic's body is built with its print bitmap (WPF) replaced by a blank one.
    /// </summary>
    public class PrintCommandTests
    {
        private sealed class PrinterManager : ManagerBase
        {
        }

        [Fact]
        public void JobCommandOfALayoutHoldsItsLabelSizeSpeedAndQuantity()
        {
            Assert.True(new PrinterManager().Initialize(out string error), error);
            Printer printer = ManagerBase.GetPrinter("SR408");
            var design = new DesignSettings();
            design.SheetSettings.SheetHeight = 30;
            design.SheetSettings.SheetWidth = 50;
            design.PrintDetailSettings.HasSpeed = true;
            design.PrintDetailSettings.Speed = "3";
            var builder = new BaseCommandBuilder("Layout", printer);

            Assert.True(builder.BuildHeaderCommand(EnumBaseCommandType.Standard, 0, 0, design, new PrintOperationSettings(), new string[0], false));
            Assert.True(builder.BuildFooterCommand(EnumBaseCommandType.Standard, 3, 0, 0, design, new PrintOperationSettings(), new string[0], false, false, false));

            // 30 x 50 mm at 8 dots/mm; { and } become STX and ETX, ^ becomes ESC.
            Assert.Equal(new[] { "\u0002\u001bA\u001bA102400400", "\u001bCS3" }, builder.HeaderCommand.Select(Encoding.ASCII.GetString));
            Assert.Equal(new[] { "\u001bQ3\u001bZ\u0003" }, builder.FooterCommand.Select(Encoding.ASCII.GetString));

            // With the sorting-mark cut on, a Journal sheet has its sheet cut sent before the quantity, as a Label sheet has.
            var cut = new PrintOperationSettings();
            cut.PrintSettings.SortingMarkCutType = TELRIVIA.MLV5.Common.Input.EnumSortingMarkCutType.Page;
            design.SheetSettings.SensorType = TELRIVIA.MLV5.Common.Printer.EnumSensorTypes.JournalLabel;
            Assert.True(builder.BuildFooterCommand(EnumBaseCommandType.Standard, 3, 1, 0, design, cut, new string[0], false, false, false));
            Assert.Equal(new[] { "\u001bCT3", "\u001bQ3\u001bZ\u0003" }, builder.FooterCommand.Select(Encoding.ASCII.GetString));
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

        // The image's print bitmap (WPF) is replaced by a blank 8 x 8 dots.
        private sealed class BlankGraphic : TELRIVIA.MLV5.Common.Design.Data.Graphic
        {
            public override byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight)
            {
                nPixelWidth = nPixelHeight = 8;
                return new byte[8];
            }
        }

        // Print method Area with the aspect lock: a 100 x 100 image fits 100 x 100 into a 200 x 100 area and is centred.
        [Fact]
        public void AnAreaImageKeepingItsAspectRatioPrintsWhereItIsAligned()
        {
            Assert.True(new PrinterManager().Initialize(out string error), error);
            var graphic = new BlankGraphic { SizeWidth = 200, SizeHeight = 100, AreaHorizontalAlignment = EnumAreaHorizontalAlignment.Center };
            graphic.SetPrintGraphicData(100, 100, new byte[1250]);
            var layout = new TELRIVIA.MLV5.Common.File.Data.MLFile { DesignSettings = new DesignSettings() };
            layout.DesignSettings.SheetSettings.SheetHeight = 30;
            layout.DesignSettings.SheetSettings.SheetWidth = 50;
            var builder = new BodyCommandBuilder("Layout", layout, ManagerBase.GetPrinter("SR408"), new PrintOperationSettings(), new System.Collections.Generic.List<SequencePrinterInfo>());

            Assert.True(builder.BuildCommad(graphic, null, layout.DesignSettings));
            // Locate (rotation, vertical, horizontal) then the graphic: (200 - 100) / 2 = 50 dots from the area's left.
            Assert.StartsWith("\u001b%0\u001bV0\u001bH50\u001bGB", Encoding.ASCII.GetString(builder.BodyCommand.Single()));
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

        // The one character after the RFID filter marker is the filter value; with none after it there is no value (-1).
        [Theory]
        [InlineData("<-RFID_Filter->3", 3)]
        [InlineData("<-RFID_Filter->", -1)]
        public void RfidFilterValueIsTheCharacterAfterTheMarker(string data, int filter)
        {
            Assert.True(new AIEdit().MakeTextStringRFID(null, data, out string text, out string errorAI, out int value));
            Assert.Equal(filter, value);
        }

        // A text measuring session that cannot open (here no screen DC can be had) gives false, as BeginDraw does,
        // when the caller asks for exceptions to be handled (the default).
        [Fact]
        public void TextMeasuringThatCannotStartDoesNotThrowWhenExceptionsAreHandled()
        {
            var param = new TELRIVIA.MLV5.Controls.TextDrawingParam();
            Assert.Null(Record.Exception(() => new GDITextObject().BeginCalc(param, false, false)));
        }
    }
}
