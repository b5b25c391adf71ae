using System;
using System.Linq;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.SymbolWizardPages
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;

    /// <summary>
    /// シンボルウィザード: RFID 変数の構成テンプレートを選ぶページ(RFID の構成に合うものだけを出す)。
    /// </summary>
    public partial class SelectRFIDVariable : LingualUserControl
    {
        private EnumRFIDConfiguration m_eRFIDConfiguration;

        public SelectRFIDVariable(EnumRFIDConfiguration eRFIDConfiguration)
        {
            InitializeComponent();
            RFIDConfiguration = eRFIDConfiguration;
        }

        /// <summary>RFID の構成。変えるとテンプレート一覧を作り直す。</summary>
        public EnumRFIDConfiguration RFIDConfiguration
        {
            get { return m_eRFIDConfiguration; }
            set
            {
                m_eRFIDConfiguration = value;
                // Only templates for this RFID configuration are listed, and the first one is
                // preselected. While no item is selected, Validate fails.
                lstTemplate.ItemsSource = Manager.App.CommonSettings.RFIDVariableTemplateInfos.Where(o => o.RFIDConfiguration == value).ToList();
                lstTemplate.SelectedIndex = 0;
            }
        }

        public bool Validate(out string sError)
        {
            sError = lstTemplate.SelectedItem == null ? GetString("TemplateNotSelected.ValidationError") : string.Empty;
            return lstTemplate.SelectedItem != null;
        }

        /// <summary>選んだテンプレートの写し</summary>
        public RFIDVariableTemplateInfo GetConfiguration()
        {
            // A clone is returned, so wizard edits do not change the template held in
            // CommonSettings. Null when nothing is selected.
            return (lstTemplate.SelectedItem as RFIDVariableTemplateInfo)?.Clone() as RFIDVariableTemplateInfo;
        }

        private void LingualUserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Focus is deferred through the dispatcher so it runs after loading has finished.
            Dispatcher.BeginInvoke((Action)(() => { lstTemplate.Focus(); }));
        }
    }
}
