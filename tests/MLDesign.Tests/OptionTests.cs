using System;
using System.IO;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.MLDesign.App.Data;
using Xunit;

namespace MLDesign.Tests
{
    /// <summary>
    /// The options job. MLDesign's managers derive from WPF elements and cannot be built under Mono, so the
    /// option file is written and read the way App.Manager's SaveOptionData and LoadOptionData do it
    /// (an XmlSerializer of App.Data.Option on the option file), and the values the option dialog sets must
    /// come back: the auto-save settings that File.AutoSave reads, the default layout of a new file and the
    /// paste position of the design screen.
    /// </summary>
    public class OptionTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "MLDesign.Tests." + Guid.NewGuid().ToString("N") + ".xml");

        public void Dispose() => File.Delete(path);

        [Fact]
        public void OptionFileKeepsTheSettingsTheOptionDialogSets()
        {
            var option = new Option();
            option.AutoSave.AutoSave = true;
            option.AutoSave.AutoSaveInterval = 7;
            option.DefaultLayout.DeviceType = EnumDeviceType.ColorPrinter;
            option.DefaultLayout.CoordinateUnit = EnumCoordinateUnit.Dot;
            option.BasicSetting.FileReferenceLocation = EnumFileReferenceLocation.Server;
            option.DesignScreen.PasteType = EnumPasteType.SamePosition;

            var serializer = new XmlSerializer(typeof(Option));
            using (var stream = new FileStream(path, FileMode.Create))
                serializer.Serialize(stream, option);
            Option read;
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                read = (Option)serializer.Deserialize(stream);

            Assert.True(read.AutoSave.AutoSave);
            Assert.Equal(7, read.AutoSave.AutoSaveInterval);
            Assert.Equal(EnumDeviceType.ColorPrinter, read.DefaultLayout.DeviceType);
            Assert.Equal(EnumCoordinateUnit.Dot, read.DefaultLayout.CoordinateUnit);
            Assert.Equal(EnumFileReferenceLocation.Server, read.BasicSetting.FileReferenceLocation);
            Assert.Equal(EnumPasteType.SamePosition, read.DesignScreen.PasteType);
        }
    }
}
