/*
 * Text edit strategy whose RestoreDisplayText returns false while the editor has a validation
 * error; otherwise it defers to the default.
 */
using DevExpress.Xpf.Editors.EditStrategy;
using DevExpress.Xpf.Editors.Settings;

namespace TELRIVIA.MLV5.Controls
{
    public class CustomMaskTextEditStrategy : TextEditStrategy
    {
        public CustomMaskTextEditStrategy(DevExpress.Xpf.Editors.TextEdit Editor) : base(Editor) { }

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
