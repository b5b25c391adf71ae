/*
 * Option page for input font settings. Its DataContext is the font-settings object, exposed as
 * ViewModel, and its validation is passed to the embedded font-settings control.
 */
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.App.UI.OptionPages
{
    /// <summary>
    /// SetAppearance.xaml の相互作用ロジック
    /// </summary>
    public partial class SetAppearance : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        #region Constructor

        public SetAppearance()
        {
            this.InitializeComponent();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Reads back null when the DataContext holds any other type; setting it replaces the
        /// binding source for the whole page.
        /// </summary>
        public Input.Data.InputFontSettings ViewModel { get { return this.DataContext as Input.Data.InputFontSettings; } set { this.DataContext = value; } }

        public string OptionPageSelectorContent { get { return this.GetString("OptionPage.SelectorContent"); } }
        public string OptionPageGuideText { get { return this.GetString("OptionPage.GuideText"); } }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The result is inverted: a true return from ShowMessageBox makes the page report failure.
        /// </summary>
        public bool DoValidate()
        {
            if (ctrlFontSettings.ShowMessageBox())
            {
                return false;
            }

            return true;
        }

        #endregion Methods
    }
}
