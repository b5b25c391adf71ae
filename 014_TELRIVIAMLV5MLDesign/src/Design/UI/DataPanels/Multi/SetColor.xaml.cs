/*
 * Color section shared by both multi-selection panels, wrapping a multiColor control and labeling
 * it either as line color or as text color. Each constructor records one parent and sets
 * m_bIsContainText to match, and that flag later decides the header resource key and which parent
 * restores the default description when focus leaves. Setting MyData stores the MultiObject as
 * DataContext and re-runs ShowInitial, which sets the header, re-hooks the focus-change handler
 * and initializes multiColor from the object's MultiColor value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi
{
    public partial class SetColor : PanelContentBase
    {
        #region Constant Variables
        /// <summary>
        /// Resource keys passed to GetString for the group header and for filling the description
        /// templates.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 線色
            /// </summary>
            internal struct LineColor
            {
                internal const string Header = "LineColor.Header";
            }

            /// <summary>
            /// 文字色
            /// </summary>
            internal struct TextColor
            {
                internal const string Header = "TextColor.Header";
            }
        }
        #endregion

        #region Private Member Variables
        /// <summary>
        /// 親パネル
        /// </summary>
        private Panel m_oParentPanel;

        /// <summary>
        /// 親パネル
        /// </summary>
        private PanelWithText m_oParentPanelWithText;

        /// <summary>
        /// Parentがテキストを持っている
        /// </summary>
        private bool m_bIsContainText;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetColor(TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi.Panel oParentPanel)
            : base(oParentPanel)
        {
            InitializeComponent();

            // 親パネル
            m_oParentPanel = oParentPanel;
            // Only m_oParentPanel is set by this constructor, so the flag must stay false to keep
            // later code away from the null PanelWithText field.
            m_bIsContainText = false;
            // Both constructors hide the two variable-related rows of the color control.
            multiColor.rowIsVariable.Visibility = Visibility.Collapsed;
            multiColor.rowSelectVariable.Visibility = Visibility.Collapsed;
        }

        public SetColor(TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi.PanelWithText oParentPanel)
            : base(oParentPanel)
        {
            InitializeComponent();

            // 親パネル
            m_oParentPanelWithText = oParentPanel;
            // Mirrors the other constructor: only the PanelWithText parent is set, and the flag
            // routes later calls to it.
            m_bIsContainText = true;
            multiColor.rowIsVariable.Visibility = Visibility.Collapsed;
            multiColor.rowSelectVariable.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region Public Property
        /// <summary>
        /// データ
        /// </summary>
        public Data.MultiObject MyData
        {
            get { return DataContext as Data.MultiObject; }
            set
            {
                DataContext = value;
                // Re-initializes on every assignment, including reassignment of the same object.
                ShowInitial();
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// パネル、ユーザコントロールの初期化表示を行います
        /// </summary>
        private void ShowInitial()
        {
            // Does nothing until the control reports itself initialized.
            if (!IsInitialized)
            {
                return;
            }

            // True only after the PanelWithText constructor, which labels the group as text color.
            if (m_bIsContainText)
            {
                multiColor.grpColorUnit.Header = GetString(Const.TextColor.Header);
            }
            else
            {
                multiColor.grpColorUnit.Header = GetString(Const.LineColor.Header);
            }

            // Remove-then-add keeps one handler even though ShowInitial runs on every MyData
            // assignment, and MyData must hold a MultiObject by the Initialize call below since
            // its MultiColor is read directly.
            multiColor.ChangedFocus -= ChangedFocus;
            multiColor.ChangedFocus += ChangedFocus;

            // 表示
            multiColor.Initialize(MyData.MultiColor);
        }

        /// <summary>
        /// チェンジフォーカス変更時
        /// </summary>
        /// <param name="oSetColorBase"></param>
        private void ChangedFocus(SetColorBase oSetColorBase)
        {
            // A non-null argument means a color item gained focus; null means focus left the
            // control.
            if (oSetColorBase != null)
            {
                string strTitle = string.Empty;
                string strContent = string.Empty;

                if (m_bIsContainText)
                {
                    // multiColor.Title and Description are format strings; the localized header
                    // replaces {0}, so the same templates serve both line color and text color.
                    strTitle = string.Format(multiColor.Title, GetString(Const.TextColor.Header));
                    strContent = string.Format(multiColor.Description, GetString(Const.TextColor.Header));
                }
                else
                {
                    strTitle = string.Format(multiColor.Title, GetString(Const.LineColor.Header));
                    strContent = string.Format(multiColor.Description, GetString(Const.LineColor.Header));
                }

                // Shows the formatted text through the base panel reference rather than through
                // either typed parent field.
                m_oPanel.ShowDescription(strTitle, strContent);
            }
            else
            {
                // フォーカスがとれた時は、パネルへ戻す
                if (m_bIsContainText)
                {
                    // Only the parent recorded by the chosen constructor is non-null, so the flag
                    // picks the one that exists.
                    m_oParentPanelWithText.ShowDescription();
                }
                else
                {
                    m_oParentPanel.ShowDescription();
                }
            }
        }
        #endregion
    }
}
