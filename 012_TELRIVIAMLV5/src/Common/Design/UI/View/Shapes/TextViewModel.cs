/*
 * Text view models decide what a text shape displays. The base returns the data object's preview
 * text only outside edit mode, and the drawing variant always returns the text given to its
 * constructor. The remaining Check methods are overridable hooks: in the base, each reports false
 * with an empty error, except the compatibility check, which reports true.
 */
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes {
    public class TextViewModelBase : ShapesViewModelBase {

        public TextViewModelBase(Data.Text oObjectData) : base(oObjectData) {}

        public TELRIVIA.MLV5.Common.Design.Data.Text MyData => this.ObjectData as TELRIVIA.MLV5.Common.Design.Data.Text;

        public virtual bool TryParseDisplayData(out string sData, out string sError) {
            sData = string.Empty;
            sError = string.Empty;

            // Check section IsEditMode
            if (!this.IsEditMode) {
                if (this.MyData.CanPreview) {
                    sData = this.MyData.GetPreviewDataText(true);
                }
                
                // Outside edit mode this reports success even when preview is unavailable, in
                // which case sData stays empty.
                return true;
            }

            // In edit mode both outputs stay empty and parsing reports failure.
            return false;
        }

        public virtual bool CheckPrinterCounter(out string sError) {
            sError = string.Empty;
            return false;
        }

        public virtual bool CheckVariableAsDataTag(out string sError) {
            sError = string.Empty;
            return false;
        }

        public virtual bool CheckCdWithDataTag(out string sError) {
            sError = string.Empty;
            return false;
        }
        
        public virtual bool CheckFontWidthDataTag(out string sError) {
            sError = string.Empty;
            return false;
        }

        public virtual bool CheckDisableMLPROCompatibility(out string sError) {
            sError = string.Empty;
            return true;
        }
    }

    public class TextViewModelDrawing : TextViewModelBase {

        private string m_sPrintTextData = null;

        public TextViewModelDrawing(Data.Text oObjectData, string sPrintTextData) : base(oObjectData) {
            this.IsEditMode = false;

            this.m_sPrintTextData = sPrintTextData;
        }

        /// <summary>
        /// This ignores edit mode and the data object, and returns the stored text unchanged, which
        /// may be null.
        /// </summary>
        public override bool TryParseDisplayData(out string sData, out string sError) {
            sData = this.m_sPrintTextData;
            sError = string.Empty;

            return true;
        }
    }
}
