/*
 * Builds the settings panel for a text input object. The constructor binds the given data as
 * DataContext, titles the panel from the display string of the object's type, fills the basic and
 * common-attribute sections, leaves the detail section empty and collapsed, and shows a
 * description. When DataContext later changes, the handler passes the new context to both child
 * sections and refreshes the description once the panel is loaded, with UpdatingDataContext
 * reading true during that swap.
 */
using TELRIVIA.MLV5.Common.Input.Data;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Text
{
    public class Panel : TELRIVIA.MLV5.Controls.DataPanelBase
    {
        #region Fields

        /// <summary>
        /// 데이터
        /// </summary>
        private Common.Input.Data.Text m_oData;

        /// <summary>
        /// 데이터 컨텍스트 변경 여부
        /// </summary>
        private bool m_bUpdatingDataContext = false;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// 생성자
        /// </summary>
        public Panel(Common.Input.Data.Text oData)
        {
            //이벤트 등록
            DataContextChanged += Panel_DataContextChanged;

            //속성 설정
            m_oData = oData;
            // The handler is registered first, so this assignment raises DataContextChanged while
            // BasicContent and AttributeContent are still unset and IsLoaded is false. The handler
            // then only toggles the flag, because its null checks and load check skip all the
            // other steps.
            DataContext = oData;

            //HEAD
            Title = DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), oData.InputObjectType);
            IsHelpEnabled = true;

            //MAIN
            //기본
            BasicContent = new SetBasic(this);
            BasicVisibility = System.Windows.Visibility.Visible;
            BasicExpanded = true;

            //상세
            DetailContent = null;
            // The detail section has no content, so it stays hidden and closed.
            DetailVisibility = System.Windows.Visibility.Collapsed;
            DetailExpanded = false;

            //공통 속성
            AttributeContent = new CommonAttribute(this);
            AttributeVisibility = System.Windows.Visibility.Visible;
            AttributeExpanded = true;

            //FOOT
            //설명
            ShowDescription();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// 데이터
        /// </summary>
        public Common.Input.Data.Text Data
        {
            get { return m_oData; }
        }

        /// <summary>
        /// 기본
        /// </summary>
        public SetBasic Basic { get { return BasicContent as SetBasic; } }

        /// <summary>
        /// 공통 속성
        /// </summary>
        public CommonAttribute Attribute { get { return AttributeContent as CommonAttribute; } }

        /// <summary>
        /// 데이터 컨텍스트 업데이트 여부
        /// </summary>
        public bool UpdatingDataContext
        {
            get { return m_bUpdatingDataContext; }
        }

        #endregion Properties

        #region Event Handler

        /// <summary>
        /// 설명 표시
        /// </summary>
        public override void ShowDescription()
        {
            // Basic must already exist here, which is why the constructor calls this only after
            // BasicContent is assigned; the current Title is passed to the
            // Default.DescriptionContent lookup.
            string strDescriptionContent = Basic.GetString("Default.DescriptionContent", Title);
            ShowDescription(Title, strDescriptionContent);
        }

        #region DataContext

        /// <summary>
        /// DataContext 변경
        /// </summary>
        private void Panel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //DataContext 변경
            m_bUpdatingDataContext = true;

            //하위 패널들의 DataContext 변경
            if (Basic != null) Basic.DataContext = this.DataContext;
            // Attribute is null when AttributeContent is missing or is not a CommonAttribute, and
            // in that case the step is skipped.
            if (Attribute != null) Attribute.DataContext = this.DataContext;

            //DataContext 관련 UI 갱신
            if (IsLoaded) ShowDescription();

            m_bUpdatingDataContext = false;
        }

        #endregion DataContext

        #endregion Event Handler
    }
}
