/*
 * Color popup edit strategy whose RestoreDisplayText returns false while the editor has a
 * validation error, falling back to the default result otherwise.
 */
using DevExpress.Xpf.Editors.EditStrategy;
using DevExpress.Xpf.Editors.Settings;

namespace TELRIVIA.MLV5.Controls
{
    public class CustomPopupColorEditStrategy : DevExpress.Xpf.Editors.PopupColorEditStrategy
    {
        public CustomPopupColorEditStrategy(DevExpress.Xpf.Editors.PopupColorEdit Editor) : base(Editor) { }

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
