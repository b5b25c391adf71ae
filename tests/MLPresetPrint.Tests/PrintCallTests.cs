using System.Reflection;
using System.Runtime.Serialization;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.MLPresetPrint.Preset.UI.View;
using TELRIVIA.MLV5.MLPresetPrint.Windows.UI;
using Xunit;

namespace MLPresetPrint.Tests
{
    /// <summary>
    /// The page view starts on the default reserve record the view model adds (status New); typing its call key
    /// turns it into NewAndCopy. Print call is refused on the default record and offered once a key is typed.
    /// The program's aggregator needs WPF to start, so it is given a preset manager holding only the view model.
    /// </summary>
    [Collection("MLPresetPrint.Manager")]
    public class PrintCallTests
    {
        [Fact]
        public void PrintCallWaitsUntilTheDefaultRecordHasItsKey()
        {
            // The view model's base constructor needs WPF: it holds only the records and the focus, on the page view.
            var oViewModel = (PresetDataViewModel)FormatterServices.GetUninitializedObject(typeof(PresetDataViewModel));
            typeof(PresetDataViewModel).GetField("m_oReserveRecords", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oViewModel, new ArrayOfReserveRecord { new ReserveRecord { Status = EnumReserveRecordStatus.New } });
            typeof(PresetDataViewModel).GetField("m_nFocusedRecordIndex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oViewModel, (int?)0);
            Assert.Equal(EnumDataView.PageView, oViewModel.DataViewType);

            FieldInfo oInstance = typeof(TELRIVIA.MLV5.MLPresetPrint.Manager).GetField("m_oInstance", BindingFlags.Static | BindingFlags.NonPublic);
            object oManager = oInstance.GetValue(null) ?? FormatterServices.GetUninitializedObject(typeof(TELRIVIA.MLV5.MLPresetPrint.Manager));
            object oPreset = FormatterServices.GetUninitializedObject(typeof(TELRIVIA.MLV5.MLPresetPrint.Preset.Manager));
            typeof(TELRIVIA.MLV5.MLPresetPrint.Preset.Manager).GetField("m_oPresetDataViewModel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oPreset, oViewModel);
            typeof(TELRIVIA.MLV5.MLPresetPrint.Manager).GetField("m_oPreset", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oManager, oPreset);
            FieldInfo oApp = typeof(TELRIVIA.MLV5.MLPresetPrint.Manager).GetField("m_oApp", BindingFlags.Instance | BindingFlags.NonPublic);
            if (oApp.GetValue(oManager) == null)
            {
                oApp.SetValue(oManager, FormatterServices.GetUninitializedObject(typeof(TELRIVIA.MLV5.MLPresetPrint.App.Manager)));
            }
            oInstance.SetValue(null, oManager);

            var oCommands = new MainRibbonHomeCmd();
            Assert.False(oCommands.PrintCallCommand.CanExecute(null));

            oViewModel.ReserveRecords[0].Status = EnumReserveRecordStatus.NewAndCopy;
            Assert.True(oCommands.PrintCallCommand.CanExecute(null));
        }
    }
}
