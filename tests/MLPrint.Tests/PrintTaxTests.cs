using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using Xunit;
using static MLPrint.Tests.Managers;
using AppManager = TELRIVIA.MLV5.MLPrint.App.Manager;
using AppManagerBase = TELRIVIA.MLV5.Common.App.ManagerBase;

namespace MLPrint.Tests
{
    /// <summary>
    /// The tax a printed price gets: the print's tax edit (CreatePrinterCommandProc) calls MLEdit.GetTaxString with the
    /// variable's tax settings. CommandLineArgsParser.Run writes /z into MLPrint's App manager (IsEnableArgumentTaxRate,
    /// and ArgumentTaxRate, 0 without /z) and then opens the target file, which needs WPF; so the App manager holds the
    /// maintenance settings and the print tax settings as Run leaves them.
    /// </summary>
    [Collection("Managers")]
    public class PrintTaxTests
    {
        // User tax 1 is a print tax (its own rate 5 is not used), user tax 2 is not. The print taxes are the two
        // defaults, 8 and 10, and the one chosen for rate 1 is the first.
        [Theory]
        [InlineData(true, 1, "110")]
        [InlineData(false, 1, "108")]
        [InlineData(true, 2, "105")]
        public void PrintTaxIsTheArgumentRateWithZElseTheChosenPrintTax(bool bWithZ, int nUserTax, string sPrinted)
        {
            var oSettings = new MaintenanceSettings();
            oSettings.UserTaxes.Add(new UserTax { IsEnabled = true, Caption = "Print", Rate = 5m, IsPrintTaxSet = true });
            oSettings.UserTaxes.Add(new UserTax { IsEnabled = true, Caption = "Fixed", Rate = 5m });
            oSettings.PrintTaxes.Initialize();
            var oApp = Uninitialized<AppManager>();
            Set(oApp, typeof(AppManagerBase), "m_oMaintenanceSettings", oSettings);
            Set(oApp, typeof(AppManagerBase), "m_oPrintTaxRateSettings", new PrintTaxRateSettings { IsEnableArgumentTaxRate = bWithZ, ArgumentTaxRate = bWithZ ? 10m : 0m, SelectedUserTaxRate1Number = 1 });
            SetCommon("PrivateApp", oApp);

            var oTax = new TaxEditSettings { TaxSelectionType = EnumTaxSelectionType.User, TaxSelectionNumber = nUserTax, Type = EnumTaxType.Included, RoundType = EnumTaxRoundType.RoundDown, RoundPoint = EnumTaxRoundPoint.OnePlaceOfDecimals };
            Assert.True(new MLEdit().GetTaxString("100", oTax, out string sResult));
            Assert.Equal(sPrinted, sResult);
        }
    }
}
