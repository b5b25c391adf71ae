using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.SymbolWizardPages
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;

    /// <summary>
    /// シンボルウィザード: RFID 変数とその構成項目の変数名を決め、結合変数と RFID 変数を作るページ
    /// (JAN/EAN の SetJoinVariable と同じ形)。
    /// </summary>
    public partial class SetRFIDJoinVariable : LingualUserControl
    {
        private readonly RFIDVariableTemplateInfo m_oRFIDVariableTemplateInfo;

        public SetRFIDJoinVariable(RFIDVariableTemplateInfo oRFIDVariableTemplateInfo)
        {
            InitializeComponent();
            m_oRFIDVariableTemplateInfo = oRFIDVariableTemplateInfo;

            string sError;
            // Variable names are assigned to the template items before the grid is bound, so the
            // grid shows them. The grid binds to the reference returned through ref.
            Manager.Variable.SetRFIDVariableVariableNames(ref oRFIDVariableTemplateInfo, out sError);

            grdCtrl.ItemsSource = oRFIDVariableTemplateInfo.RFIDVariableItemInfos;
        }

        public bool Validate(out string sError)
        {
            if (string.IsNullOrWhiteSpace(txtRFIDVariableName.Text))
            {
                sError = GetString("RFIDVariableNameIsEmpty.ValidationError");
                return false;
            }
            // Exact, case-sensitive match against every existing variable name. A blank name has
            // already been rejected above.
            if (Manager.Variable.GetVariables().GetNames().Contains(txtRFIDVariableName.Text))
            {
                sError = GetString("RFIDVariableNameIsOverlap.ValidationError");
                return false;
            }
            sError = string.Empty;
            return true;
        }

        /// <summary>結合変数と RFID 変数を作る。結合変数の名前はテンプレートの構成名。</summary>
        public bool CreateJoinAndRFIDVariable(EnumRFIDConfiguration eRFIDConfiguration, int nGS1CompanyPrefixDigit,
            Design.Manager.DesignUndoBufferInfo oUndoBufferInfo, out VariableItem oVariableItem, out string sError)
        {
            // The join variable takes the template's configuration name. The items are the
            // grid-edited list, and the changes go into the given undo buffer item.
            return Manager.Variable.CreateJoinAndRFIDVariable(
                eRFIDConfiguration,
                nGS1CompanyPrefixDigit,
                m_oRFIDVariableTemplateInfo.ConfigurationName,
                txtRFIDVariableName.Text,
                m_oRFIDVariableTemplateInfo.RFIDVariableItemInfos,
                oUndoBufferInfo.BufferItem,
                out oVariableItem,
                out sError);
        }

        private void LingualUserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The name box gets focus first; the grid takes it only if that fails.
            if (txtRFIDVariableName.Focus()) { return; }
            grdView.InitializeFocus();
        }
    }
}
