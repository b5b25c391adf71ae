/*
 * Edits the name, line type, border thickness, background flag, height and width of a Triangle
 * that is bound as DataContext. Setting MyData runs ShowInitial. ShowInitial refreshes the default
 * description, sets the line-type combo, and calls the update methods. Those methods take the
 * printer info and coordinate unit, set the ranges of the spin editors, clamp the stored size, and
 * keep the background flag in line with the line type. The Updating and Updated events of the
 * editors go through the parent panel to bracket undo records. m_bDataContextChanged holds back
 * registration until the initial display has finished. Validation runs only while keyboard focus
 * is inside the control. Focus changes swap the description text.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.MLDesign.Printer;
using ErrorEventArgs = System.IO.ErrorEventArgs;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Triangle
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 기본 정보 입력 사용자 컨트롤
    /// </summary>
    public partial class SetBasic : PanelContentBase
    {
        /// <summary>
        /// Owning panel. It is used for the default description and for the
        /// UpdatingData/UpdatedData undo pair.
        /// </summary>
        private Panel m_oParentPanel = null;
        /// <summary>
        /// Cleared by UserControlDataContextChanged and set again in ShowInitial's finally block.
        /// While it is false, Updated events do not register undo records.
        /// </summary>
        private bool m_bDataContextChanged = false;

        /// <summary>
        /// 기본 정보 입력 사용자 컨트롤 생성자
        /// </summary>
        public SetBasic(Panel oParentPanel)
            : base(oParentPanel)
	    {
		    this.InitializeComponent();

            this.m_oParentPanel = oParentPanel;

            // The spin editors' validation handlers are attached here. CoordinateSpinEdit passes
            // them the Min and Max bounds used for the check.
            this.spnBorderThickness.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(this.spnBorderThickness_OnValidate);
            this.spnHeight.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(this.spnHeight_OnValidate);
            this.spnWidth.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(this.spnWidth_OnValidate);
        }

        #region 속성

        #region MyData - 데이터
        /// <summary>
        /// 데이터 구하기
        /// </summary>
        /// <returns>데이터</returns>
        public Common.Design.Data.Triangle MyData
        {
            get
            {
                // The as-cast returns null when DataContext is not a Triangle. The display methods
                // check for that null case.
                return this.DataContext as Common.Design.Data.Triangle;
            }
            set
            {
                this.DataContext = value;
                // Each assignment reruns the whole initial display for the new object.
                this.ShowInitial();
            }
        }
        #endregion

        #endregion

        #region SetFocus() - 첫 번째 포커스 이동
        /// <summary>
        /// 첫 번째 포커스 이동
        /// </summary>
        public override void SetFocus()
        {
            this.txtObjectName.Focus();
        }
        #endregion

        #region OnDesignSettingsChanged(sPropertyName) - 관련 설정 표시 갱신
        /// <summary>
        /// 관련 설정 표시 갱신
        /// </summary>
        /// <param name="sPropertyName">설정 속성 이름</param>
        public override void OnDesignSettingsChanged(string sPropertyName)
        {
            // A null name means all settings changed, so the printer ranges and the unit are both
            // refreshed. Property names not listed here are ignored.
            switch (sPropertyName)
            {
                case "PrinterModel":
                case "PrinterDpm":
                    this.ShowUpdatePrinter();
                    break;

                case "CoordinateUnit":
                    this.ShowUpdateUnit();
                    break;

                case null:
                    this.ShowUpdateDesignSettings();
                    break;
            }
        }
        #endregion

        #region OnDataPropertyChanged(sPropertyName) - 관련 데이터 속성 표시 갱신
        
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // Changes that arrive before the control is initialized are dropped; ShowInitial reads
            // the current values later.
            if (!this.IsInitialized)
            {
                return;
            }

            switch (sPropertyName)
            {
                case "Name":
                    // Passes the old name and the new name so grouping references can follow the
                    // rename, then stores the new name for the next rename. For example, renaming
                    // "A" to "B" calls UpdateGroupingObjectName("A", "B") and leaves
                    // BeforeObjectName as "B".
                    Manager.Design.UpdateGroupingObjectName(this.BeforeObjectName, MyData.Name);
                    this.BeforeObjectName = MyData.Name;

                    break;

                case "LineType":
                    this.ShowUpdateLineType();
                    break;

                case "Height":
                case "Width":
                    // A size change re-applies the ranges and clamps the value to the current
                    // maximum.
                    this.ShowUpdateSize();
                    break;
            }
        }

        #endregion

        #region 표시 처리

        #region ShowInitial () - 초기 표시 처리
        /// <summary>
        /// 초기 표시 처리
        /// </summary>
        private void ShowInitial()
        {
            try
            {
                // An early return here still runs the outer finally, so the undo flag is set even
                // when no display happened.
                if (!this.IsInitialized) return;

                try
                {
                    this.m_oParentPanel.ShowDescription();

                    // The enum value is used as the combo index, so the items in the combo must
                    // follow the order of the EnumLineType values.
                    this.drpLineType.SelectedIndex = Convert.ToInt32(this.MyData.LineType);

                    this.BeforeObjectName = MyData.Name;

                    // LineType is handled before IsBackground. A non-solid line therefore clears
                    // the background flag before ShowUpdateIsBackground reads it.
                    this.ShowUpdateDesignSettings();
                    this.ShowUpdateLineType();
                    this.ShowUpdateIsBackground();
                    this.ShowUpdateSize();

                }
                catch (Exception oException)
                {
                    // An exception in any display step is passed to HandleException. The steps
                    // after the failing one are skipped.
                    this.HandleException(oException);
                }
            }
            finally
            {
                // Runs on every exit from ShowInitial, including the not-initialized return and a
                // caught exception.
                this.m_bDataContextChanged = true;
            }
            
        }
        #endregion

        #region ShowUpdateDesignSettings () - 디자인 설정 표시 처리
        /// <summary>
        /// 디자인 표시 처리
        /// </summary>
        private void ShowUpdateDesignSettings()
        {
            this.ShowUpdatePrinter();
            this.ShowUpdateUnit();
        }
        #endregion

        #region ShowUpdatePrinter () - 프린터 정보 표시 처리
        /// <summary>
        /// 프린터 정보 변경 시 화면 표시 처리
        /// </summary>
        private void ShowUpdatePrinter()
        {
            // i1Min is the lower bound for border thickness. i1Max, despite its name, is the lower
            // bound for the height and width ranges.
            int i1Min = 1;
            int i1Max = 8;

            try
            {
                // 초기 표시가 완료되지 않은 경우 리턴
                if (!this.IsInitialized) return;

                PrinterInfo oPrinterInfo = MLV5.MLDesign.Manager.Design.PrinterInfo;
                // 환경 정보가 없는 경우 리턴
                if (oPrinterInfo == null) return;


                EnumCoordinateUnit eCoordinateUnit = MLV5.MLDesign.Manager.Design.CoordinateUnit;

                // The border maximum is 99 dots on the TelriviaPrinter device type. Otherwise it
                // is the dot count for 100 mm at the device's dpm.
                int iBorderMax = 99;
                if (MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    iBorderMax = 99;
                } else
                {
                    iBorderMax = Common.Design.Library.MmToDot(oPrinterInfo.Device.Dpm, 100d);
                }
                          
                // The range is given in dots, and the spin editor also receives the current unit
                // and the dpm.
                this.spnBorderThickness.SetDotRange(eCoordinateUnit, oPrinterInfo.Device.Dpm, i1Min, iBorderMax);

                // 높이 조정
                int i2Max = 0;
                // The height maximum is the printable area height on the TelriviaPrinter device
                // type. Otherwise it is the dot count for 1456 mm at the device's dpm.
                if (MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    i2Max = oPrinterInfo.Area.Height;
                }
                else
                {
                    i2Max = Common.Design.Library.MmToDot(oPrinterInfo.Device.Dpm, 1456m);
                }

                this.spnHeight.SetDotRange(eCoordinateUnit, oPrinterInfo.Device.Dpm, i1Max, i2Max);

                // A stored height above the new maximum is lowered to it, so the data stays inside
                // the range the editor allows.
                if (this.MyData.Height > i2Max)
                {
                    this.MyData.Height = i2Max;
                }

                // 넓이 조정
                int i3Max = 0;
                // The width maximum is found the same way as the height maximum, and the stored
                // width is clamped the same way.
                if (MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    i3Max = oPrinterInfo.Area.Height;
                }
                else
                {
                    i3Max = Common.Design.Library.MmToDot(oPrinterInfo.Device.Dpm, 1456m);
                }

                this.spnWidth.SetDotRange(eCoordinateUnit, oPrinterInfo.Device.Dpm, i1Max, i3Max);

                if (this.MyData.Width > i3Max)
                {
                    this.MyData.Width = i3Max;
                }
            }
            catch (Exception oException)
            {
                this.HandleException(oException);
            }
        }
        #endregion

        #region ShowUpdateUnit () - 좌표 단위에 따른 표시 처리
        /// <summary>
        /// 좌표 단위에 따른 표시 처리
        /// </summary>
        private void ShowUpdateUnit()
        {
            try
            {
                // 초기 표시가 완료되지 않은 경우 리턴
                if (!this.IsInitialized) return;

                // The unit label and the size group header are both formatted with the current
                // coordinate unit string.
                this.lblBorderThicknessUnit.Content = this.GetString("LblUnit.Content", Manager.Design.CoordinateUnitString);
                this.grpSize.Header = this.GetString("GrpSizeUnit.Header", Manager.Design.CoordinateUnitString);

                EnumCoordinateUnit eCoordinateUnit = MLV5.MLDesign.Manager.Design.CoordinateUnit;
                // Each spin editor receives the unit so it can show its dot-based value in that
                // unit.
                this.spnBorderThickness.CoordinateUnit = eCoordinateUnit;
                this.spnHeight.CoordinateUnit = eCoordinateUnit;
                this.spnWidth.CoordinateUnit = eCoordinateUnit;

            }
            catch (Exception oException)
            {
                this.HandleException(oException);
            }
        }
        #endregion

        #region ShowUpdate~ () - 버튼 상태에 따른 표시 처리
        /// <summary>
        /// 버튼 상태에 따른 표시 처리
        /// </summary>
        /// <remarks>
        /// <para>선종류 버튼 상태에 따른 표시 처리</para>
        /// </remarks>        
        private void ShowUpdateLineType()
        {
            // A non-solid line turns the background option off and forces IsBackground to false.
            // Together with ShowUpdateIsBackground this keeps the rule that a background line is
            // always solid.
            if (MyData == null) return;

            if (MyData.LineType == EnumLineType.Solid)
            {
                this.chkIsBackground.IsEnabled = true;
            }
            else
            {
                // 단일선이 아니면 배경선 끄기
                this.chkIsBackground.IsEnabled = false;
                MyData.IsBackground = false;
            }
        }

        private void ShowUpdateIsBackground()
        {
            if (MyData == null)
            {
                return;
            }

            // The background checkbox is shown only on the TelriviaPrinter device type. The
            // line-type rule below is applied on every device type.
            if (MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.chkIsBackground.Visibility = Visibility.Visible;
            }
            else
            {
                this.chkIsBackground.Visibility = Visibility.Collapsed;
            }
            
            // A background line forces LineType to Solid and locks the line-type combo until
            // IsBackground is false again.
            if (MyData.IsBackground)
            {
                // 배경선이면 단일선
                MyData.LineType = EnumLineType.Solid;
                this.drpLineType.IsEnabled = false;
            }
            else
            {
                this.drpLineType.IsEnabled = true;
            }
        }

        #endregion

        #region ShowUpdateSize () - 선 크기 표시 처리
        /// <summary>
        /// 선 크기 표시 처리
        /// </summary>
        private void ShowUpdateSize()
        {
            // Lower bound of 8 dots for height and width, the same value ShowUpdatePrinter uses.
            int i2Max = 8;

            // 데이터가 없는 경우 리턴
            if (MyData == null)
            {
                return;
            }

            // Without printer info no range can be computed, so the editors keep their current
            // ranges.
            PrinterInfo oPrinterInfo = MLV5.MLDesign.Manager.Design.PrinterInfo;
            // 환경 정보가 없는 경우 리턴
            if (oPrinterInfo == null)
            {
                return;
            }

            #region 높이, 넓이

            EnumCoordinateUnit eCoordinateUnit = MLV5.MLDesign.Manager.Design.CoordinateUnit;

            int iHeightMax = 0;
            if (MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                iHeightMax = oPrinterInfo.Area.Height;
            }
            else
            {
                iHeightMax = Common.Design.Library.MmToDot(oPrinterInfo.Device.Dpm, 1456m);
            }

            // The height maximum is found as in ShowUpdatePrinter, so a size change and a printer
            // change give the same range.
            this.spnHeight.SetDotRange(eCoordinateUnit, oPrinterInfo.Device.Dpm, i2Max, iHeightMax);

            if (MyData.Height > iHeightMax)
            {
                MyData.Height = iHeightMax;
            }

            int iWidthMax = 0;
            if (MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                iWidthMax = oPrinterInfo.Area.Height;
            }
            else
            {
                iWidthMax = Common.Design.Library.MmToDot(oPrinterInfo.Device.Dpm, 1456m);
            }

            // The width is handled like the height: set the range, then clamp the stored value.
            this.spnWidth.SetDotRange(eCoordinateUnit, oPrinterInfo.Device.Dpm, i2Max, iWidthMax);

            if (MyData.Width > iWidthMax)
            {
                MyData.Width = iWidthMax;
            }
            #endregion
        }
        #endregion

        #endregion

        #region 데이터 처리

        #region SetBasicUpdating () - 데이터 갱신 시작 처리
        /// <summary>
        /// The name, border, background and size editors start an undo record through the parent
        /// panel, but only after the control has loaded.
        /// </summary>
        private void SetBasicUpdating()
        {
            if (IsLoaded)
            {
                this.m_oParentPanel.UpdatingData();
            }
        }
        #endregion

        #region SetBasicUpdated () - 데이터 갱신 종료 처리
        /// <summary>
        /// The undo record is registered only when the control is loaded and ShowInitial has
        /// finished for the current DataContext.
        /// </summary>
        private void SetBasicUpdated()
        {
            if (IsLoaded)
            {
                if (this.m_bDataContextChanged)
                {
                    this.m_oParentPanel.UpdatedData();
                }
            }
        }
        #endregion

        #region SetBasic_Updating () - 데이터 갱신 시작 처리
        /// <summary>
        /// Works like SetBasicUpdating but has the event-handler signature; the line-type combo
        /// forwards to it.
        /// </summary>
        private void SetBasic_Updating(object sender, EventArgs e)
        {
            if (IsLoaded)
            {
                this.m_oParentPanel.UpdatingData();
            }
        }
        #endregion

        #region SetBasic_Updated () - 데이터 갱신 종료 처리
        /// <summary>
        /// Works like SetBasicUpdated but has the event-handler signature; it has the same loaded
        /// and flag checks.
        /// </summary>
        private void SetBasic_Updated(object sender, EventArgs e)
        {
            if (IsLoaded)
            {
                if (this.m_bDataContextChanged)
                {
                    this.m_oParentPanel.UpdatedData();
                }
            }
        }
        #endregion
        #endregion

        #region 이벤트 처리

        #region public - 사용자 컨트롤 이벤트 처리

        #region UserControlDataContextChanged () - 데이터 컨텍스트 변경 처리
        /// <summary>
        /// Any DataContext change holds back undo registration until ShowInitial has finished for
        /// the new object.
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.m_bDataContextChanged = false;
        }
        #endregion

        #endregion

        #region Validate - 유효성 검사에 대한 이벤트 처리

        #region txtObjectName_Validate () - 명칭 유효성 검사 처리
        /// <summary>
        /// The checks run in order: length, then space rule, then the object's own name, then
        /// duplicate lookup. The first failure sets a warning and stops. With no bound data, or
        /// with focus outside, the handler returns without changing e.IsValid.
        /// </summary>
        private void txtObjectName_Validate(object sender, ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            if (! this.IsKeyboardFocusWithin)
            {
                return;
            }

            try
            {
                string sMessage;

                // The name length must lie within Const.ObjectName.Length (1 to 128), and the
                // localized tooltip text is used to build the message.
                if (LibUI.ValidateString
                    (e.Value, false, SetBasic.Const.ObjectName.Length.Min, SetBasic.Const.ObjectName.Length.Max, EnumValidateType.None, this.GetString(Const.ValidateToolTip.ObjectName), out sMessage
                    ) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sMessage, ErrorType.Warning);
                    return;
                }
                else
                {
                    e.IsValid = true;
                }


                if (Manager.Design.IsSpaceObjectName(e.Value.ToString(), out sMessage))
                {
                    e.IsValid = false;
                    e.SetError(sMessage, ErrorType.Warning);
                    return;
                }

                // If the name is unchanged, it is accepted before the duplicate lookup, so the
                // object does not clash with itself. For example, retyping "Tri1" on the object
                // named "Tri1" is valid without any lookup. Equals compares the names
                // case-sensitively.
                if (!string.IsNullOrEmpty(this.MyData.Name) && this.MyData.Name.Equals(e.Value.ToString()))
                {
                    e.IsValid = true;
                    return;
                }

                // Any other name that the design manager reports as already existing is rejected
                // with its message.
                if (Manager.Design.IsExistsObjectName(e.Value.ToString(), out sMessage) == EnumExistsResult.Exist)
                {
                    e.IsValid = false;
                    e.SetError(sMessage, ErrorType.Warning);
                    return;
                }

                e.IsValid = true;
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }
        #endregion
        #endregion

        #region Updating, Updated - 값 변경에 대한 이벤트 처리
        #region txtObjectName - 명칭 Updating, Updated 이벤트 처리
        private void txtObjectName_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        private void txtObjectName_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion
        #region drpLineType - 선 종류 Updating, Updated 이벤트 처리
        private void drpLineType_Updating(object sender, EventArgs e)
        {
            this.SetBasic_Updating(sender, e);
        }

        private void drpLineType_Updated(object sender, EventArgs e)
        {
            this.SetBasic_Updated(sender, e);
        }
        #endregion

        #region spnBorderThickness - 선 폭 Validation, Updating, Updated 이벤트 처리
        /// <summary>
        /// The value is checked against the Min and Max that the spin editor supplies, but only
        /// while keyboard focus is inside this control.
        /// </summary>
        private void spnBorderThickness_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            // 포커스가 컨트롤에 없는 경우 이벤트만 종료
            try
            {
                if (!this.IsKeyboardFocusWithin)
                {
                    return;
                }

                string sMessage;
                if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), this.GetString(Const.ValidateToolTip.BorderThickness), out sMessage) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sMessage, ErrorType.Warning);
                    return;
                }
                else
                {
                    e.IsValid = true;
                }
            }
            catch (Exception oException)
            {
                this.HandleException(oException);
            }
        }

        /// <summary>
        /// Thickness edits use the same undo pair as the other basic fields.
        /// </summary>
        private void spnBorderThickness_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        private void spnBorderThickness_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #region chkIsBackground - 은선 Updating, Updated 이벤트 처리

        private void chkIsBackground_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        private void chkIsBackground_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #region height - 높이 Validation, Updating, Updated 이벤트 처리
        /// <summary>
        /// Height is validated like thickness, against the bounds the spin editor supplies.
        /// </summary>
        private void spnHeight_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            // 포커스가 컨트롤에 없는 경우 이벤트만 종료
            try
            {
                if (!this.IsKeyboardFocusWithin)
                {
                    return;
                }

                string sMessage;
                if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), this.GetString(Const.ValidateToolTip.Height), out sMessage) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sMessage, ErrorType.Warning);
                    return;
                }
                else
                {
                    e.IsValid = true;
                }
            }
            catch (Exception oException)
            {
                this.HandleException(oException);
            }
        }

        private void spnHeight_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        private void spnHeight_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #region width - 넓이 Validation, Updating, Updated 이벤트 처리
        /// <summary>
        /// Width is validated like thickness, against the bounds the spin editor supplies.
        /// </summary>
        private void spnWidth_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            // 포커스가 컨트롤에 없는 경우 이벤트만 종료
            try
            {
                if (!this.IsKeyboardFocusWithin)
                {
                    return;
                }

                string sMessage;
                if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), this.GetString(Const.ValidateToolTip.Width), out sMessage) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sMessage, ErrorType.Warning);
                    return;
                }
                else
                {
                    e.IsValid = true;
                }
            }
            catch (Exception oException)
            {
                this.HandleException(oException);
            }
        }

        private void spnWidth_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        private void spnWidth_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #endregion

        #region IsKeyboardFocusWithinChanged - 설명 표시에 대한 이벤트 처리
        /// <summary>
        /// When focus enters an editor, that editor's description key pair is shown. When focus
        /// leaves, the parent panel's default description is shown again.
        /// </summary>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (sender == this.txtObjectName)
                {
                    this.ShowDescription(Const.Description.ObjectName.Title, Const.Description.ObjectName.Content);
                }
                else if (sender == this.drpLineType)
                {
                    this.ShowDescription(Const.Description.LineType.Title, Const.Description.LineType.Content);
                }
                else if (sender == this.spnBorderThickness)
                {
                    this.ShowDescription(Const.Description.BorderThickness.Title, Const.Description.BorderThickness.Content);
                }
                else if (sender == this.chkIsBackground)
                {
                    this.ShowDescription(Const.Description.IsBackground.Title, Const.Description.IsBackground.Content);
                }
                else if (sender == this.spnHeight)
                {
                    this.ShowDescription(Const.Description.Height.Title, Const.Description.Height.Content);
                }
                else if (sender == this.spnWidth)
                {
                    this.ShowDescription(Const.Description.Width.Title, Const.Description.Width.Content);
                }
            }
            else
            {
                this.m_oParentPanel.ShowDescription();
            }
        }
        #endregion

        #endregion

        #region 설명 메시지 상수 정의
        /// <summary>
        /// Resource keys for descriptions, labels and validation tooltips, plus the name length
        /// limits.
        /// </summary>
        private class Const
        {
            #region Description - 설명 메시지
            internal struct Description
            {
                internal struct ObjectName
                {
                    internal const string Title = "ObjectName.DescriptionTitle";
                    internal const string Content = "ObjectName.DescriptionContent";
                }

                internal struct LineType
                {
                    internal const string Title = "LineType.DescriptionTitle";
                    internal const string Content = "LineType.DescriptionContent";
                }

                internal struct BorderThickness
                {
                    internal const string Title = "BorderThickness.DescriptionTitle";
                    internal const string Content = "BorderThickness.DescriptionContent";
                }
                internal struct IsBackground
                {
                    internal const string Title = "IsBackground.DescriptionTitle";
                    internal const string Content = "IsBackground.DescriptionContent";
                }
                
                internal struct Height
                {
                    internal const string Title = "Height.DescriptionTitle";
                    internal const string Content = "Height.DescriptionContent";
                }

                internal struct Width
                {
                    internal const string Title = "Width.DescriptionTitle";
                    internal const string Content = "Width.DescriptionContent";
                }
            }
            #endregion

            #region Content - 내용 메시지

            #region GrpSizeUnit - 크기 그룹 단위
            internal struct GrpSizeUnit
            {
                /// <summary>
                /// Key that matches the literal passed to GetString for the size group header in
                /// ShowUpdateUnit.
                /// </summary>
                internal const string Header = "GrpSizeUnit.Header";
            }
            #endregion

            #region LblUnit - 단위 레이블
            internal struct LblUnit
            {
                /// <summary>
                /// Key that matches the literal passed to GetString for the unit label in
                /// ShowUpdateUnit.
                /// </summary>
                internal const string Content = "LblUnit.Content";
            }
            #endregion

            #endregion

            #region 유효성 검사 상수 정의

            #region ValidateToolTip - 유효성 검사 정의
            /// <summary>
            /// 유효성 검사 정의
            /// </summary>
            internal struct ValidateToolTip
            {
                /// <summary>
                /// Keys passed to GetString to get the field label used in validation messages.
                /// </summary>
                internal const string ObjectName = "ObjectName.ValidateToolTip";
                internal const string BorderThickness = "BorderThickness.ValidateToolTip";
                internal const string Height = "Height.ValidateToolTip";
                internal const string Width = "Width.ValidateToolTip";

            }
            #endregion

            #region ObjectName - 명칭 정의
            /// <summary>
            /// 명칭 정의
            /// </summary>
            internal struct ObjectName
            {
                /// <summary>
                /// 길이
                /// </summary>
                internal struct Length
                {
                    /// <summary>
                    /// Bounds passed to LibUI.ValidateString for object names.
                    /// </summary>
                    internal const int Min = 1;
                    internal const int Max = 128;
                }
            }
            #endregion

            #endregion
        }
        #endregion
    }
}
