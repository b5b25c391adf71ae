using System.Linq;
using System.Runtime.Serialization;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using Xunit;
using DesignManager = TELRIVIA.MLV5.MLDesign.Manager;
using VariableManager = TELRIVIA.MLV5.MLDesign.Variable.Manager;
using VariableManagerBase = TELRIVIA.MLV5.Common.Variable.ManagerBase;

namespace MLDesign.Tests
{
    /// <summary>
    /// Saving checks every variable (Variable.Manager.CanSave). From MLV6 file version 3 an RFID variable may take its
    /// filter from a target variable (IsUseFilterTargetVariable): the check then looks at that variable when the filter
    /// value is AllOthers and at none otherwise, instead of the older filter-value variable. The managers are set up
    /// uninitialised, with a new file given the default (MLV6) format (NewFileManagers). The symbol wizard's RFID join
    /// (Variable.Manager.CreateJoinAndRFIDVariable) joins an input part under its own number and checks a fixed part's text.
    /// </summary>
    [Collection("Managers")]
    public class RfidFilterVersionTests : NewFileManagers
    {
        [Fact]
        public void MLV6FileChecksTheFilterTargetVariable()
        {
            OpenNewFile(EnumFileType.Global);

            var code = new VariableItem(EnumVariableType.Input) { Number = new VariableNumber { Number = 1 }, Name = "Code", Length = 17 };
            var filter = new VariableItem(EnumVariableType.Input) { Number = new VariableNumber { Number = 2 }, Name = "Filter", Length = 1 };
            var rfid = new VariableItem(EnumVariableType.RFID) { Number = new VariableNumber { Number = 3 }, Name = "Tag", Length = 24 };
            rfid.RfidSettings.RFIDConfiguration = EnumRFIDConfiguration.SSCC;
            rfid.RfidSettings.SSCCSettings = new SSCCSettings { VariableNumber = code.Number };
            rfid.RfidSettings.IsUseFilterTargetVariable = true;
            rfid.RfidSettings.RFIDFilterValue = EnumRFIDFilterValue.AllOthers;
            rfid.RfidSettings.VariableNumberFilterTargetVariable = filter.Number;
            var variables = (VariableManager)FormatterServices.GetUninitializedObject(typeof(VariableManager));
            typeof(VariableManagerBase).GetField("m_oVariables", Private).SetValue(variables, new ArrayOfVariable { code, filter, rfid });

            Assert.True(variables.CanSave(out string error), error);
            rfid.RfidSettings.RFIDFilterValue = EnumRFIDFilterValue.POSItem;
            rfid.RfidSettings.VariableNumberFilterTargetVariable = null;
            Assert.True(variables.CanSave(out error), error);
        }

        [Fact]
        public void RfidJoinWizardJoinsTheInputPartAndChecksTheFixedText()
        {
            OpenNewFile(EnumFileType.Global);
            DesignManager.App.CommonSettings = new CommonSettings { AISettingInfos = { new AISettingInfo { AINumber = "00", AILength = 2 } } };
            var list = new ArrayOfVariable();
            var variables = (VariableManager)FormatterServices.GetUninitializedObject(typeof(VariableManager));
            typeof(VariableManagerBase).GetField("m_oVariables", Private).SetValue(variables, list);
            var parts = new[]
            {
                new RFIDVariableItemInfo { RFIDVariableItemType = EnumRFIDVariableItemType.JoinFixed, FixedData = "4", Length = 1, CDTarget = true },
                new RFIDVariableItemInfo { RFIDVariableItemType = EnumRFIDVariableItemType.JoinInput, VariableName = "Code", Length = 16, CDTarget = true },
                new RFIDVariableItemInfo { RFIDVariableItemType = EnumRFIDVariableItemType.JoinCalculate, VariableName = "CD", Length = 1 },
            };

            Assert.True(variables.CreateJoinAndRFIDVariable(EnumRFIDConfiguration.SSCC, 7, "Join", "Tag", parts, new BufferItem(), out _, out string error), error);
            var code = list.Single(v => v.Name == "Code" && v.Number.Child == 0);
            Assert.Contains(list, v => v.Name == "Code" && code.Number.Equals(v.OriginalVariableNumber));
            var check = list.First(v => v.Type == EnumVariableType.Calculate).CalculateSettings.CheckDigitSettings.Items;
            Assert.Collection(check,
                i => Assert.Equal((EnumCheckDigitItemType.Fixed, "4"), (i.ItemType, i.FixedData)),
                i => Assert.Equal((EnumCheckDigitItemType.Variable, code.Number), (i.ItemType, i.Number)));
        }
    }
}
