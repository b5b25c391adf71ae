/*
 * Popup edit strategy whose RestoreDisplayText returns false while the editor has a validation
 * error, and otherwise uses the default behaviour.
 */
using DevExpress.Xpf.Editors.EditStrategy;
using DevExpress.Xpf.Editors.Settings;

namespace TELRIVIA.MLV5.Controls
{
    public class CustomPopupBaseEditMaskStrategy : PopupBaseEditStrategy
    {
        public CustomPopupBaseEditMaskStrategy(DevExpress.Xpf.Editors.PopupBaseEdit Editor) : base(Editor) { }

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
