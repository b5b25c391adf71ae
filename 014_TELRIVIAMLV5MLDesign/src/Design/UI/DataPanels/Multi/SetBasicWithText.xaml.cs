/*
 * Header section of the multi-selection panel with text, built around a font control. Assigning
 * MyData sets the object array as DataContext and re-runs ShowInitial, which initializes the font
 * control with that array, re-hooks its description events and resets the parent panel's
 * description. Description requests from the font control go to the base ShowDescription, while
 * clear requests go back through the parent panel.
 */
using System;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi
{
    /// <summary>
    /// 基本情報設定コントロール
    /// </summary>
    public partial class SetBasicWithText : DataPanelContentBase
    {
        #region Private Member Variables
        /// <summary>
        /// 親パネル
        /// </summary>
        private PanelWithText m_oParentPanel;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetBasicWithText(PanelWithText oParentPanel)
            : base(oParentPanel)
        {
            // Must run before ShowInitial can touch ctlSetFont, which this call creates from the
            // XAML.
            InitializeComponent();

            // 親パネル
            m_oParentPanel = oParentPanel;
        }
        #endregion

        #region Public Property
        /// <summary>
        /// データ
        /// </summary>
        public ArrayOfDesignObject MyData
        {
            get { return DataContext as ArrayOfDesignObject; }
            set
            {
                DataContext = value;
                // Every assignment re-initializes, even when the same array is set again.
                ShowInitial();
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// フォーカスをセットする
        /// </summary>
        public override void SetFocus()
        {
            ctlSetFont.SetFocus();
        }
        #endregion

        #region Private Method
        /// <summary>
        /// パネル、ユーザコントロールの初期化表示を行います
        /// </summary>
        private void ShowInitial()
        {
            // Skips all work until the control reports itself initialized, so the font control is
            // not used before its XAML content is ready.
            if (!IsInitialized)
            {
                return;
            }

            try
            {
                //フォント情報初期化
                ctlSetFont.Initialize(MyData, false);
                // Removing each handler before adding it keeps one subscription per event even
                // though ShowInitial runs on every MyData assignment.
                ctlSetFont.OnShowDescription -= PanelBase_OnShowDescription;
                ctlSetFont.OnShowDescription += PanelBase_OnShowDescription;
                ctlSetFont.OnClearDescription -= PanelBase_OnClearDescription;
                ctlSetFont.OnClearDescription += PanelBase_OnClearDescription;
                // Resets the panel text to its default after each re-initialization.
                m_oParentPanel.ShowDescription();
            }
            catch (Exception ex)
            {
                // Any failure during font initialization is passed to HandleException with false
                // instead of propagating to the code that set MyData.
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// データの説明をクリア
        /// </summary>
        private void PanelBase_OnClearDescription()
        {
            // PanelWithText.ShowDescription clears back to the default description, so clearing is
            // delegated to the parent.
            m_oParentPanel.ShowDescription();
        }

        /// <summary>
        /// データの説明を表示
        /// </summary>
        /// <param name="sTitle"></param>
        /// <param name="sDescription"></param>
        private void PanelBase_OnShowDescription(string sTitle, string sDescription)
        {
            base.ShowDescription(sTitle, sDescription);
        }
        #endregion
    }
}
