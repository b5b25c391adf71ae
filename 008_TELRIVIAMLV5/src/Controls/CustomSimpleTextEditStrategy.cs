/*
 * Text edit strategy for any TextEditBase: RestoreDisplayText returns false during a validation
 * error and the default result otherwise.
 */
using DevExpress.Xpf.Editors.EditStrategy;
using DevExpress.Xpf.Editors.Settings;

namespace TELRIVIA.MLV5.Controls
{
    public class CustomSimpleTextEditStrategy : TextEditStrategy
    {
        public CustomSimpleTextEditStrategy(TextEditBase Editor) : base(Editor) { }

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
