/*
 * Option page for date-conversion settings that supplies localized selector and guide strings and
 * accepts any input.
 */
using System.Windows;

namespace TELRIVIA.MLV5.Common.App.UI.OptionPages
{
    /// <summary>
    /// SetDateConvert.xaml の相互作用ロジック
    /// </summary>
    public partial class SetDateConvert : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        #region Constructor

        public SetDateConvert()
        {
            this.InitializeComponent();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Both strings come from the base control's GetString with fixed keys and are looked up
        /// again on every read.
        /// </summary>
        public string OptionPageSelectorContent { get { return this.GetString("OptionPage.SelectorContent"); } }
        public string OptionPageGuideText { get { return this.GetString("OptionPage.GuideText"); } }

        /// <summary>
        /// Null when the DataContext is not a DateConvertSettings instance.
        /// </summary>
        private Data.Option.DateConvertSettings MyData { get { return this.DataContext as Data.Option.DateConvertSettings; } }

        #endregion Properties

        #region Methods

        public bool DoValidate()
        {
            return true;
        }

        #endregion Methods
    }
}
