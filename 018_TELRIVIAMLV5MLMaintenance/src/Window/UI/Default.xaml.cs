/*
 * User control for default and input font settings: it fills the font type list from an enum, and
 * Validate checks both font names and sizes, stopping at the first problem.
 */
using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.MLMaintenance.Window.UI {
    public partial class Default
        : Controls.LingualUserControl {
        public Default() {
            InitializeComponent();
            cmbDefaultFontType.ItemsSource = Common.App.DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(Common.App.EnumDefaultWindowsFontType));
        }
        /// <summary>
        /// Checks run in display order, so only the first failure's warning comes back. On success,
        /// sWarning keeps whatever the last GetError call wrote.
        /// </summary>
        public bool Validate(out string sWarning) {
            if(cmbDefaultFont.SelectedIndex < 0) { 
                sWarning = GetString("Validation.FontNameNoSelectedError");
                return false;
            } else if(cmbDefaultFontSize.GetError(out sWarning)) {
                return false;
            } else if(cmbInputFont.SelectedIndex < 0) {
                sWarning = GetString("Validation.FontNameNoSelectedError");
                return false;
            } else if(cmbInputFontSize.GetError(out sWarning)) {
                return false;
            }

            return true;
        }
    }
}
