/*
 * Option page for external file settings, whose view model is the control's DataContext, so
 * setting either one replaces the other. Validation is delegated to the embedded variable file
 * settings control.
 */
using TELRIVIA.MLV5.Common.Input.UI.ExDataPanels;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPresetMaintenance.App.Data;

namespace TELRIVIA.MLV5.MLPresetMaintenance.App.UI.OptionPages
{
    /// <summary>
    /// SetFile.xaml の相互作用ロジック
    /// </summary>
    public partial class SetFile : LingualUserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SetFile"/> class.
        /// </summary>
        public SetFile()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the data view model
        /// </summary>
        public ExternalFileSettings ViewModel
        {
            get
            {
                // Yields null when the DataContext holds something other than an
                // ExternalFileSettings.
                return this.DataContext as ExternalFileSettings;
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// セレクタに表示する項目名を取得する
        /// </summary>
        public string OptionPageSelectorContent
        {
            get
            {
                return GetString("OptionPage.SelectorContent");
            }
        }

        /// <summary>
        /// オプション設定前に表示するメッセージを取得する
        /// </summary>
        public string OptionPageGuideText
        {
            get
            {
                return GetString("OptionPage.GuideText");
            }
        }

        private Option MyData
        {
            get
            {
                return this.DataContext as Option;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// チェックする
        /// </summary>
        /// <returns>チェック結果</returns>
        public bool DoValidate()
        {
            // The page counts as invalid when ShowMessageBox returns true, so the dialog's
            // DoValidate stops and the dialog stays open.
            if (this.ctrlVariableFileSettings.ShowMessageBox())
            {
                return false;
            }
            return true;
        }

        #endregion

    }
}
