/*
 * Edits one triangle drawing object through a panel of sections: a basic section, a color section
 * on device types other than TelriviaPrinter, and an attribute section, all bound to the same
 * Triangle. Show moves the PropertyChanged subscription to the new object and gives that object to
 * each section. The handler then passes each changed property name on so each section can refresh
 * itself. UpdatingData and UpdatedData bracket an edit: the first gets an undo-ready record from
 * the design manager and the second registers it, so while the panel is loaded they must be called
 * in that order. Design setting changes go to the basic and attribute sections.
 */
using System;
using System.Text;
using System.Windows;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Triangle
{
    /// <summary>
    /// 세모 정보 입력 패널
    /// </summary>
    public class Panel : PanelBase
    {
        #region 사설 필드 정의

        #region Data - 도면 객체의 데이터
        /// <summary>
        /// Triangle that is shown now. Show unsubscribes from the old object before it subscribes
        /// to a new one, so the panel holds at most one PropertyChanged subscription from this
        /// field.
        /// </summary>
        Common.Design.Data.Triangle m_oData = null;
        #endregion

        #region UndoInfo - Undo 정보
        /// <summary>
        /// Undo record that UpdatingData captures and UpdatedData registers and clears. While the
        /// panel is loaded it is non-null only between those two calls.
        /// </summary>
        private DesignUndoBufferInfo m_oUndoBufferReady = null;
        #endregion

        #endregion

        #region 생성자 & 소멸자

        #region Panel() - 기본 생성자
        /// <summary>
        /// 기본 생성자
        /// </summary>
        public Panel() : base()
        {
            this.IsHelpEnabled = true;
            this.HelpId = "MLDesign_DataPanels_Design_Triangle";

            this.BasicContent = new SetBasic(this);
            this.BasicVisibility = Visibility.Visible;
            this.BasicExpanded = true;

            // On the TelriviaPrinter device type no color section is created. Show creates one on
            // demand if the device type later differs.
            if (MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.ColorContent = null;
                this.ColorVisibility = Visibility.Collapsed;
            }
            else
            {
                this.ColorContent = new SetColor(this);
                this.ColorVisibility = Visibility.Visible;
            }
            
            this.ColorExpanded = true;

            // The triangle panel has no detail section, so that slot stays empty and hidden.
            this.DetailContent = null;
            this.DetailVisibility = Visibility.Collapsed;
            this.DetailExpanded = false;

            this.AttributeContent = new SetAttribute(this);
            this.AttributeVisibility = Visibility.Visible;
            this.AttributeExpanded = true;
        }
        #endregion

        #endregion

        #region 속성

        #region Data - 데이터
        /// <summary>
        /// 데이터 구하기
        /// </summary>
        /// <returns>데이터</returns>
        public new Common.Design.Data.Triangle Data
        {
            get
            {
                return this.m_oData;
            }
        }
        #endregion

        #region Basic - 기본 정보 입력
        /// <summary>
        /// 기본 정보 입력
        /// </summary>
        public new SetBasic Basic
        {
            get
            {
                return this.BasicContent as SetBasic;
            }
        }
        #endregion

        #region Color - 색상 정보 입력
        /// <summary>
        /// 색상 정보 입력
        /// </summary>
        public new SetColor Color
        {
            get
            {
                return this.ColorContent as SetColor;
            }
        }
        #endregion

        #region Attribute - 환경 정보 입력
        /// <summary>
        /// 환경 정보 입력
        /// </summary>
        public new SetAttribute Attribute
        {
            get
            {
                return this.AttributeContent as SetAttribute;
            }
        }
        #endregion

        #endregion

        #region Show(oData, bSetFocus) - 데이터 표시
        /// <summary>
        /// 데이터 표시
        /// </summary>        
        public void Show(Common.Design.Data.Triangle oData, bool bSetFocus)
        {
            // The handler leaves the object that is no longer shown, so its later property changes
            // do not refresh these sections.
            if (this.m_oData != null)
            {
                this.m_oData.PropertyChanged -= MyData_PropertyChanged;
            }

            this.m_oData = oData;

            if (this.m_oData != null)
            {
                this.m_oData.PropertyChanged += MyData_PropertyChanged;
            }

            // The title is read right after the null-guarded subscribe, so the caller is expected
            // to pass a Triangle here.
            this.Title = this.m_oData.NameString;

            // Each section's MyData setter sets its DataContext and runs its initial display for
            // the new object.
            this.Basic.MyData = this.m_oData;
            if (MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.ColorVisibility = Visibility.Collapsed;
            }
            else
            {
                // Color can be null when the panel was built under the TelriviaPrinter device
                // type. It is created here the first time another device type needs it.
                if (this.Color == null)
                {
                    this.ColorContent = new SetColor(this);
                }

                this.Color.MyData = this.m_oData;
                this.ColorVisibility = Visibility.Visible;
            }
            this.Attribute.MyData = this.m_oData;

            if (bSetFocus)
            {
                this.Basic.SetFocus();
            }
        }
        #endregion

        #region ShowDescription() - 기본 설명 표시
        /// <summary>
        /// 기본 설명 표시
        /// </summary>
        public override void ShowDescription()
        {
            string sTitle = this.Basic.GetString("Default.DescriptionTitle");
            string sContent = this.Basic.GetString("Default.DescriptionContent");

            this.ShowDescription(sTitle, sContent);
        }
        #endregion

        #region UpdatingData() -- 데이터 변경 송신
        /// <summary>
        /// When loaded, replaces the held record with a new undo-ready record for the selected
        /// object. When not loaded, nothing is captured and the record held before is returned; it
        /// is null after UpdatedData has run.
        /// </summary>
        public DesignUndoBufferInfo UpdatingData()
        {
            if (this.IsLoaded)
            {   
                this.m_oUndoBufferReady = MLV5.MLDesign.Manager.Design.RegistSelectedObjectUndoReady();
            }

            return this.m_oUndoBufferReady;
        }
        #endregion

        #region UpdatedData() -- 데이터 변경 확인
        /// <summary>
        /// Registers the record taken by UpdatingData and then drops it, so each UpdatingData call
        /// pairs with at most one registration.
        /// </summary>
        public void UpdatedData()
        {
            if (this.IsLoaded)
            {
                this.m_oUndoBufferReady.Regist();
                this.m_oUndoBufferReady = null;
            }
        }
        #endregion

        #region Handle Events

        #region MyData_PropertyChanged () - 데이터 속성 변경 처리
        /// <summary>
        /// Passes the changed property name to each section so the section can refresh its controls
        /// or re-clamp values.
        /// </summary>
        void MyData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.Basic.OnDataPropertyChanged(e.PropertyName);
            
            // The color section gets the change only when it exists and the device type is
            // ColorPrinter.
            if (this.Color != null && MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                this.Color.OnDataPropertyChanged(e.PropertyName);
            }

            this.Attribute.OnDataPropertyChanged(e.PropertyName);
        }
        #endregion

        #endregion

        #region protected

        #region protected - OnDesignSettingsChanged(sPropertyName) -- 설정값 변경 송신
        /// <summary>
        /// Only the basic and attribute sections get design setting changes here; the color section
        /// gets none.
        /// </summary>
        protected override void OnDesignSettingsChanged(string sPropertyName)
        {
            this.Basic.OnDesignSettingsChanged(sPropertyName);
            this.Attribute.OnDesignSettingsChanged(sPropertyName);
        }
        #endregion

        #endregion

    }
}
