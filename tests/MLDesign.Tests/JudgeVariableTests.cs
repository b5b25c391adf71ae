using System.Runtime.Serialization;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using Xunit;
using CommonManager = TELRIVIA.MLV5.Manager;
using VariableManager = TELRIVIA.MLV5.MLDesign.Variable.Manager;
using VariableManagerBase = TELRIVIA.MLV5.Common.Variable.ManagerBase;

namespace MLDesign.Tests
{
    /// <summary>
    /// The judge-value dialog of a sequence (SetJudgeValue) offers, and on OK keeps, the variables that
    /// Variable.Manager.GetJudgeVariableItems lists. Printing reads a judge value from the input record, so the list
    /// holds the input variables. The managers are set up uninitialised (an input variable's settings ask MLCommon's
    /// manager for the open file).
    /// </summary>
    [Collection("Managers")]
    public class JudgeVariableTests : NewFileManagers
    {
        [Fact]
        public void JudgeValueDialogListsTheInputVariables()
        {
            typeof(CommonManager).GetField("m_oInstance", PrivateStatic).SetValue(null, FormatterServices.GetUninitializedObject(typeof(CommonManager)));
            var input = new VariableItem(EnumVariableType.Input) { Number = new VariableNumber { Number = 1 }, Name = "Code" };
            var fix = new VariableItem(EnumVariableType.Fix) { Number = new VariableNumber { Number = 2 }, Name = "Fixed" };
            var sequence = new VariableItem(EnumVariableType.Sequence) { Number = new VariableNumber { Number = 3 }, Name = "Count" };
            var variables = (VariableManager)FormatterServices.GetUninitializedObject(typeof(VariableManager));
            typeof(VariableManagerBase).GetField("m_oVariables", Private).SetValue(variables, new ArrayOfVariable { input, fix, sequence });

            Assert.Equal(new[] { input }, variables.GetJudgeVariableItems(EnumSetVariableType.Edit, sequence.Number));
        }
    }
}
