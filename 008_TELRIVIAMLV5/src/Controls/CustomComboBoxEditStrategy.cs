/*
 * Edit strategy created by CustomComboBox: while the editor has a validation error,
 * RestoreDisplayText returns false instead of running the DevExpress default, which runs unchanged
 * otherwise.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using DevExpress.Utils.KeyboardHandler;
using DevExpress.Xpf.Editors.EditStrategy;
using DevExpress.Xpf.Editors.Settings;

namespace TELRIVIA.MLV5.Controls
{
    public class CustomComboBoxEditStrategy : ComboBoxEditStrategy
    {
        public CustomComboBoxEditStrategy(DevExpress.Xpf.Editors.ComboBoxEdit Editor) : base(Editor) { }

        protected override bool? RestoreDisplayText()
        {
            if (Editor.HasValidationError)
            {
                return false;
            }
            return base.RestoreDisplayText();
        }
    }
}
