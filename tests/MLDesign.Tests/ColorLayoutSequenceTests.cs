using System;
using System.Reflection;
using System.Runtime.Serialization;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using Xunit;
using DesignManager = TELRIVIA.MLV5.MLDesign.Manager;
using DesignPartManager = TELRIVIA.MLV5.MLDesign.Design.Manager;
using DesignManagerBase = TELRIVIA.MLV5.Common.Design.ManagerBase;
using VariableManager = TELRIVIA.MLV5.MLDesign.Variable.Manager;
using VariableManagerBase = TELRIVIA.MLV5.Common.Variable.ManagerBase;

namespace MLDesign.Tests
{
    /// <summary>
    /// A text's design preview (Variable.Manager.GetDesignTextValue) reports a sequence as invalid on a colour-printer
    /// layout when the printer counts it (Design.Manager.CheckColorLayoutValidVariable): a printer-side sequence, also
    /// through a copy variable, while a layout sequence stays valid. The managers are set up uninitialised.
    /// </summary>
    [Collection("Managers")]
    public class ColorLayoutSequenceTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private const BindingFlags PrivateStatic = BindingFlags.NonPublic | BindingFlags.Static;

        /// <summary>
        /// Clears the shared instance so later tests in the "Managers" collection do not get this
        /// uninitialised manager.
        /// </summary>
        public void Dispose()
        {
            typeof(DesignManager).GetField("m_oInstance", PrivateStatic).SetValue(null, null);
        }

        [Fact]
        public void PrinterSequenceIsInvalidOnColorLayout()
        {
            // Constructors are skipped; the only state is the fields set below.
            var design = FormatterServices.GetUninitializedObject(typeof(DesignManager));
            typeof(DesignManager).GetField("m_oInstance", PrivateStatic).SetValue(null, design);
            var part = FormatterServices.GetUninitializedObject(typeof(DesignPartManager));
            typeof(DesignManagerBase).GetField("m_oDesignSettings", Private).SetValue(part, new DesignSettings { DeviceType = EnumDeviceType.ColorPrinter });
            typeof(DesignManager).GetField("m_oDesign", Private).SetValue(design, part);

            var printer = new VariableItem(EnumVariableType.Sequence) { Number = new VariableNumber { Number = 1 }, Name = "Printer", Length = 4 };
            printer.SequenceSettings.SequenceType = EnumSequenceType.Printer;
            var layout = new VariableItem(EnumVariableType.Sequence) { Number = new VariableNumber { Number = 2 }, Name = "Layout", Length = 4 };
            layout.SequenceSettings.SequenceType = EnumSequenceType.Layout;
            var variables = (VariableManager)FormatterServices.GetUninitializedObject(typeof(VariableManager));
            typeof(VariableManagerBase).GetField("m_oVariables", Private).SetValue(variables, new ArrayOfVariable { printer, layout });
            typeof(DesignManager).GetField("m_oVariable", Private).SetValue(design, variables);

            Assert.False(variables.GetDesignTextValue(EnumVariableReference.Local, printer.Number, out string value));
            // An invalid value is shown as one '?' per character of Length 4.
            Assert.Equal("????", value);
            Assert.True(variables.GetDesignTextValue(EnumVariableReference.Local, layout.Number, out value));

            var copy = new VariableItem(EnumVariableType.Copy) { Number = new VariableNumber { Number = 3 }, Name = "Copy" };
            copy.CopySettings.CopyVariable = printer.Number;
            // A copy of a printer-side sequence is invalid too. The check is called directly, so
            // the copy does not need to be in the variable list.
            Assert.False(((DesignPartManager)part).CheckColorLayoutValidVariable(copy, EnumVariableReference.Local));
        }
    }
}
