/*
 * Spin edit strategy whose RestoreDisplayText returns false while the editor holds a validation
 * error; otherwise the default behaviour applies.
 */
using DevExpress.Xpf.Editors.EditStrategy;
using DevExpress.Xpf.Editors.Settings;

namespace TELRIVIA.MLV5.Controls
{
    public class CustomSpinEditStrategy : DevExpress.Xpf.Editors.SpinEditStrategy
    {
        public CustomSpinEditStrategy(DevExpress.Xpf.Editors.SpinEdit Editor) : base(Editor) { }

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
