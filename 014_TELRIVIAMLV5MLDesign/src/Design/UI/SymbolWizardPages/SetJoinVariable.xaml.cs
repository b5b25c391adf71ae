/*
 * Wizard page where the user names a join variable built from the JAN/EAN template chosen earlier.
 * The constructor has the variable manager assign names to the template's items and shows those
 * items in a grid. Validate checks that the new name is neither blank nor already in use, and
 * CreateJoinVariable then passes the name, the configuration name, the items and the undo buffer
 * to the variable manager, which builds the variable.
 */
using DevExpress.Xpf.Bars;

using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.UI.Dialog;

using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.SymbolWizardPages
{
	public partial class SetJoinVariable : LingualUserControl
	{
        #region メンバー変数
        /// <summary>
        /// Template whose configuration name and items are passed to CreateJoinVariable.
        /// </summary>
        private JanEanTemplateInfo m_oJanEanTemplateInfo;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetJoinVariable(JanEanTemplateInfo oJanEanTemplateInfo)
        {
            InitializeComponent();
            m_oJanEanTemplateInfo = oJanEanTemplateInfo;

            //変数名設定
            string sError;
            // Item variable names are assigned before the grid is bound, so the grid shows them;
            // the error text from this call is not used.
            MLDesign.Manager.Variable.SetJanEanVariableNames(ref oJanEanTemplateInfo, out sError);

            //グリッドにセット
            grdCtrl.ItemsSource = oJanEanTemplateInfo.JanEanItemInfos;
        }
        #endregion

        #region 公開関数
        /// <summary>
        /// 妥当性検証
        /// </summary>
        public bool Validate(out string sError)
        {
            //未入力
            if (string.IsNullOrWhiteSpace(txtJoinVariableName.Text))
            {
                sError = GetString("JoinVariableNameIsEmpty.ValidationError");
                return false;
            }

            //重複
            if (MLDesign.Manager.Variable.GetVariables().GetNames().Contains(txtJoinVariableName.Text))
            {
                sError = GetString("JoinVariableNameIsOverlap.ValidationError");
                return false;
            }

            sError = string.Empty;
            return true;
        }

        /// <summary>
        /// 合成変数を生成
        /// </summary>
        public bool CreateJoinVariable(
            EnumSymbolTypes eSymbolType,
            Design.Manager.DesignUndoBufferInfo oUndoBufferInfo,
            out VariableItem oVariableItem,
            out string sError
            )
        {

            //生成
            return MLDesign.Manager.Variable.CreateJoinVariable(
                eSymbolType,
                txtJoinVariableName.Text,
                m_oJanEanTemplateInfo.ConfigurationName,
                m_oJanEanTemplateInfo.JanEanItemInfos,
                oUndoBufferInfo.BufferItem,
                out oVariableItem,
                out sError
                );
        }
        #endregion

        #region プライベート関数
        /// <summary>
        /// コンテキストメニューを閉じる
        /// </summary>
        private void CloseContextMenu()
        {
            // Closes every popup of the bar manager, including an open context menu.
            dxbManager.CloseAllPopups();
        }
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// ユーザーコントロールが表示された際に呼ばれる
        /// </summary>
        private void LingualUserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Focus returns false when the text box cannot take focus; the grid view then gets its
            // initial focus instead.
            if (txtJoinVariableName.Focus()) return;
            grdView.InitializeFocus();
        }

        /// <summary>
        /// グリッド上のキーが押された際
        /// </summary>
        private void grdCtrl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var oWindow = Window.GetWindow(this) as SymbolWizard;
            // The tab order needs the wizard's buttons, so nothing is done when the page is hosted
            // elsewhere.
            if (oWindow == null) return;

            //前へ、次へ、キャンセルボタン移動
            UIElement[] oTabOrderItem;
            UIElement[] oReverse;
            oTabOrderItem = new UIElement[] { oWindow.btnBack, oWindow.btnNext, oWindow.btnCancel, txtJoinVariableName };

            // The reversed array gives the backward tab order; the helper's result decides whether
            // the grid's key press is marked handled.
            oReverse = oTabOrderItem.Reverse().ToArray();
            e.Handled = LibUI.MoveFocusTab(e, oTabOrderItem, oReverse);
        }
        #endregion
    }
}
