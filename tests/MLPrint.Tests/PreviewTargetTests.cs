using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.MLPrint.Print;
using Xunit;
using static MLPrint.Tests.Managers;
using DateViewModel = TELRIVIA.MLV5.Common.Date.UI.View.DateViewModel;
using EnumFileType = TELRIVIA.MLV5.EnumFileType;
using FieldInfo = TELRIVIA.MLV5.Common.Input.Data.InputData.FieldInfo;
using Input = TELRIVIA.MLV5.Common.Input.Data.Input;
using InputViewModel = TELRIVIA.MLV5.MLPrint.Input.UI.View.InputViewModel;

namespace MLPrint.Tests
{
    /// <summary>
    /// The /p preview (Preview.Manager.ShowPreview) asks Print.Manager.GetPrintTraget for the records it previews with
    /// the data unit All, the whole data; it asked for a page range and left the range empty. ShowPreview goes on to
    /// build the preview window (WPF), so the test asks GetPrintTraget as ShowPreview does, over a data folder of
    /// three pages. The managers it reads hold the layout (one header input, the print quantity, whose constructor
    /// reads the system fonts and so is given the fields the print target reads), the folder's field list and page
    /// count, and the base date setting.
    /// </summary>
    [Collection("Managers")]
    public class PreviewTargetTests : IDisposable
    {
        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "MLPrint.Tests." + Guid.NewGuid().ToString("N"));

        public PreviewTargetTests()
        {
            Directory.CreateDirectory(m_sFolder);
        }

        public void Dispose()
        {
            Directory.Delete(m_sFolder, true);
        }

        [Fact]
        public void WholeDataUnitOfThePreviewTakesEveryPage()
        {
            var oQuantity = Uninitialized<Input>();
            Set(oQuantity, typeof(InputObject), "m_eInputObjectType", EnumInputObjectType.Input);
            Set(oQuantity, typeof(InputObject), "m_sObjectID", "I1");
            Set(oQuantity, typeof(Input), "m_bIsPrintNumber", true);
            Set(oQuantity, typeof(Input), "m_oInputCheckSettings", new InputCheckSettings());
            var oInputSettings = Uninitialized<InputSettings>();
            Set(oInputSettings, typeof(InputSettings), "m_oInputObjects", new ArrayOfInputObject { oQuantity });
            var oFile = Uninitialized<TELRIVIA.MLV5.MLPrint.File.Manager>();
            Set(oFile, oFile.GetType(), "m_oMLFile", new MLFile { FileType = EnumFileType.Layout, CodePageName = "utf-8", InputSettings = oInputSettings });

            // Pages 1 to 3 of the data, with 1, 2 and 3 copies.
            foreach (int nPage in new[] { 1, 2, 3 })
            {
                System.IO.File.WriteAllLines(Path.Combine(m_sFolder, "Header_" + nPage + ".csv"), new[] { "Printed,Quantity", "False," + nPage });
            }
            var oInputView = Uninitialized<InputViewModel>();
            Set(oInputView, typeof(InputViewModel), "m_nTotalPageNumber", 3);
            var oInput = Uninitialized<TELRIVIA.MLV5.MLPrint.Input.Manager>();
            Set(oInput, oInput.GetType(), "m_oFieldInfos", new SortedList<string, FieldInfo> { { "I1", new FieldInfo { FieldIndex = 0 } } });
            Set(oInput, oInput.GetType(), "m_oInputViewModel", oInputView);

            var oDateView = Uninitialized<DateViewModel>();
            Set(oDateView, typeof(DateViewModel), "m_oSettings", new MaintenanceSettings());
            var oDate = Uninitialized<TELRIVIA.MLV5.MLPrint.Date.Manager>();
            typeof(TELRIVIA.MLV5.Common.Date.ManagerBase).GetProperty("ViewModel").SetValue(oDate, oDateView);

            var oApp = Uninitialized<TELRIVIA.MLV5.MLPrint.App.Manager>();
            SetPrint("m_oApp", oApp);
            SetPrint("m_oFile", oFile);
            SetPrint("m_oInput", oInput);
            SetPrint("m_oDate", oDate);
            SetCommon("PrivateApp", oApp);
            SetCommon("PrivateFile", oFile);

            var eResult = Uninitialized<TELRIVIA.MLV5.MLPrint.Print.Manager>().GetPrintTraget(m_sFolder, EnumPrintDataUnit.All, EnumPrintDataType.All, string.Empty, string.Empty, false, new List<int>(),
                out PrintTargetInfo oTarget, out string sError, out _);

            Assert.True(eResult == EnumGetPrintTragetResult.OK, sError);
            Assert.Equal(new[] { 1, 2, 3 }, oTarget.Pages.Select(p => p.Page));
            Assert.Equal(6, oTarget.TotalPrintNumber);
        }
    }
}
