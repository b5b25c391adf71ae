using System.Collections.Generic;
using System.Globalization;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File;
using Xunit;

namespace TELRIVIA.MLV5.Functions.Tests
{
    /// <summary>
    /// The function list that ships beside the programs, loaded the way ManagerBase.Initialize loads it:
    /// CommonSettings.Load from the program's folder, then MLFunctions.Initialize on its FunctionInfos. It is read from
    /// CommonSettings.xml, the source of the shipped CommonSettings.bin, as Mono can't read FunctionInfo in binary form.
    /// </summary>
    public sealed class ShippedFunctions
    {
        public readonly ArrayOfFunctionInfo Infos;
        public readonly bool Loaded;

        public ShippedFunctions()
        {
            Infos = CommonSettings.Load(FileFormat.XML).FunctionInfos;
            Loaded = MLFunctions.Initialize(Infos);
        }
    }

    public class FunctionTests : IClassFixture<ShippedFunctions>
    {
        private readonly ShippedFunctions m_oShipped;

        public FunctionTests(ShippedFunctions oShipped)
        {
            m_oShipped = oShipped;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void EveryShippedFunctionLoadsFromTheLibrary()
        {
            Assert.NotEmpty(m_oShipped.Infos);
            Assert.True(m_oShipped.Loaded);
        }

        [Theory]
        [InlineData("DEC2HEX", "FF", "255")]
        [InlineData("ROUND", "2.35", "2.345", "2")]
        [InlineData("SEARCH", "True", "Label Printer", "printer")]
        public void FunctionRunsThroughItsInfo(string sName, string sExpected, params string[] oArguments)
        {
            bool bResult = m_oShipped.Infos.GetFunction(sName).Run(new List<string>(oArguments), out string sOutData);

            Assert.True(bResult);
            Assert.Equal(sExpected, sOutData);
        }

        [Fact]
        public void WrongArgumentCountIsRefused()
        {
            bool bResult = m_oShipped.Infos.GetFunction("DEC2HEX").Run(new List<string> { "255", "4", "1" }, out string sOutData);

            Assert.False(bResult);
            Assert.Equal(string.Empty, sOutData);
        }
    }
}
