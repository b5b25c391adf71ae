using System;
using System.Linq;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.SymbolWizardPages
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;

    /// <summary>
    /// シンボルウィザード: JAN/EAN シンボルの構成テンプレートを選ぶページ(シンボルの種類に合うものだけを出す)。
    /// </summary>
    public partial class SelectJanEan : LingualUserControl
    {
        private EnumSymbolTypes m_eSymbolType;

        public SelectJanEan(EnumSymbolTypes eSymbolType)
        {
            InitializeComponent();
            // Setting through the property fills the template list during construction.
            SymbolType = eSymbolType;
        }

        /// <summary>シンボルの種類。変えるとテンプレート一覧を作り直す。</summary>
        public EnumSymbolTypes SymbolType
        {
            get { return m_eSymbolType; }
            set
            {
                m_eSymbolType = value;
                // Only templates for this symbol type are listed, and the first one is
                // preselected. While no item is selected, Validate fails.
                lstTemplate.ItemsSource = Manager.App.CommonSettings.JanEanTemplateInfos.Where(o => o.SymbolTypes == value).ToList();
                lstTemplate.SelectedIndex = 0;
            }
        }

        public bool Validate(out string sError)
        {
            sError = lstTemplate.SelectedItem == null ? GetString("TemplateNotSelected.ValidationError") : string.Empty;
            return lstTemplate.SelectedItem != null;
        }

        /// <summary>選んだテンプレートの写し</summary>
        public JanEanTemplateInfo GetConfiguration()
        {
            // A clone is returned, so wizard edits do not change the template held in
            // CommonSettings. Null when nothing is selected.
            return (lstTemplate.SelectedItem as JanEanTemplateInfo)?.Clone() as JanEanTemplateInfo;
        }

        private void LingualUserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Focus is deferred through the dispatcher so it runs after loading has finished.
            Dispatcher.BeginInvoke((Action)(() => { lstTemplate.Focus(); }));
        }
    }
}
