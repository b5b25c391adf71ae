using System.IO;
using TELRIVIA.MLV5.MLPrint.App;
using Xunit;

namespace MLPrint.Tests
{
    /// <summary>
    /// The /d destination file of a command-line print of a sort file: one tab-separated row per layout,
    /// naming a printer, a cloud account (name=) or a cloud device (device_id=).
    /// </summary>
    public class DestinationFileTests
    {
        [Fact]
        public void RowsNameAPrinterOrACloudPrinterPerLayoutAndTheFirstRowOfALayoutWins()
        {
            var path = Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllLines(path, new[]
                {
                    "a.mllay\tLabel Printer 1",
                    "a.mllay\tLabel Printer 2",
                    "b.mllay\tNAME=Shop",
                    "c.mllay\tdevice_id=7",
                    "d.mllay\tdevice_id=x",
                    "e.mllay",
                });

                new CommandLineArgsParser().LoadDestinationFile(path, out var printers, out var cloudPrinters);

                Assert.Single(printers);
                Assert.Equal("Label Printer 1", printers["a.mllay"]);
                Assert.Equal(new[] { "b.mllay", "c.mllay", "d.mllay" }, cloudPrinters.Keys);
                Assert.Equal("Shop", cloudPrinters["b.mllay"].AccountName);
                Assert.Equal(-1, cloudPrinters["b.mllay"].DeviceId);
                Assert.Equal(7, cloudPrinters["c.mllay"].DeviceId);
                Assert.Equal(-1, cloudPrinters["d.mllay"].DeviceId);
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }
    }
}
