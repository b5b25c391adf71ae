using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Line
{
    /// <summary type="Class">
    /// 이음선에 대한 속성정보를 설정하는 컨테이너에 대한 정보를 담은 클래스
    /// </summary>
   public class Panel:DataPanelBase
    {
        private TELRIVIA.MLV5.Common.Input.Data.Line m_oData = null;
        private bool m_bUpdatingDataContext = false;
        #region 생성자
        /// <summary type="Constructor">
        /// 이음선에 대한 속성정보를 설정하는 컨테이너에 대한 정보를 담은 클래스를 생성합니다.
        /// </summary>
        /// <param name="oData">이음선정보</param>
        public Panel(TELRIVIA.MLV5.Common.Input.Data.Line oData)
        {
            // Subscribed before DataContext is assigned so the first assignment already reaches
            // the handler. At that point Basic and Attribute are still null, so the handler skips
            // them.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(Panel_DataContextChanged);
            //이음선
            this.m_oData = oData;
            this.DataContext = oData;

            // The title comes from the line's input object type and is also passed into the
            // description text.
            this.Title = DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), oData.InputObjectType);

            this.IsHelpEnabled = true;

            //기본설정 오브젝트
            this.BasicContent = new DataPanels.Line.SetBasic(this);
            this.BasicVisibility = Visibility.Visible;
            this.BasicExpanded = true;

            //TELRIVIA 속성 ( TELRIVIA 에서 설정한 속성 )
            this.DetailContent = null;
            // This panel has no detail section, so it stays collapsed with no content.
            this.DetailVisibility = Visibility.Collapsed;
            this.DetailExpanded = false;

            //사용자 함수 ( 사용자가 설정한 함수 )
            this.AttributeContent = new CommonAttribute(this);
            this.AttributeVisibility = Visibility.Visible;
            this.AttributeExpanded = true;

            //개체에 대한 상세 설명을 표시합니다.
            this.ShowDescription();
        }
        #endregion
        /// <summary type="Property">
        /// 이음선에 대한 정보를 반환합니다.
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.Data.Line Data
        {
            // Holds the line passed to the constructor. It is not updated when DataContext changes
            // later.
            get { return m_oData; }
        }
        /// <summary type="Property">
        /// 이음선를 편집하는 기본설정 컨테이너를 반환합니다.
        /// </summary>
        public DataPanels.Line.SetBasic Basic
        {
            get { return this.BasicContent as DataPanels.Line.SetBasic; }
        }
        /// <summary type="Property">
        /// 이음선의 사용자 함수를 편집하는 컨테이너를 반환합니다.
        /// </summary>
        public CommonAttribute Attribute
        {
            get { return this.AttributeContent as CommonAttribute; }
        }
        /// <summary type="Property">
        /// 이음선에 대한 컨테이너가 변경중인지에 대한 여부를 반환합니다.
        /// </summary>
        public bool UpdatingDataContext
        {
            get { return this.m_bUpdatingDataContext; }
        }
        /// <summary type="Method">
        /// 개체에 대한 상세 정보를 반환합니다.
        /// </summary>
        public override void ShowDescription()
        {
            // Relies on BasicContent being a SetBasic. If it were replaced by another type, Basic
            // would be null and this would throw.
            string stInfo = this.Basic.GetString("Default.DescriptionContent", new object[] { this.Title });
            this.ShowDescription(this.Title, stInfo);
        }
        #region Event Handler
        /// <summary type="Event">
        /// 데이터 컨텍스트가 변경된 경우 발생하는 이벤트 처리기
        /// </summary>
        private void Panel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Raised while the child sections are being rebound so their handlers can tell a
            // rebinding apart from a user edit. It is cleared again at the end, but an exception
            // thrown midway would leave it set.
            this.m_bUpdatingDataContext = true;
            if (this.Basic != null)
            {
                this.Basic.DataContext = this.DataContext;
            }
            if (this.Attribute != null)
            {
                this.Attribute.DataContext = this.DataContext;
            }
            // Before the panel is loaded the constructor shows the description itself, so here it
            // is refreshed only for later DataContext changes.
            if (this.IsLoaded == true)
            {
                //개체에 대한 상세 설명을 표시합니다.
                this.ShowDescription();
            }
            this.m_bUpdatingDataContext = false;
        }
        #endregion
    }
}
