/*
 * Popup editor that starts with a simple mask type and an empty mask; when
 * IsEnabledCustomEditStrategy is set it uses CustomPopupBaseEditMaskStrategy, which keeps the
 * shown text while a validation error exists.
 */
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// マスクエディット(入力文字種別)＆ポップアップベースエディット
    ///   自動入力機能が修正されているポップアップベースエディット
    /// </summary>
    public class MaskedCustomPopupBase : CustomPopupBase
    {
        public MaskedCustomPopupBase()
        {
            MaskType = DevExpress.Xpf.Editors.MaskType.Simple;
            Mask = "";
        }

        protected override DevExpress.Xpf.Editors.EditStrategyBase CreateEditStrategy()
        {
            if (IsEnabledCustomEditStrategy == false)
                return base.CreateEditStrategy();

            return new CustomPopupBaseEditMaskStrategy(this);
        }
    }
}
