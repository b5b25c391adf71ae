/*
 * A WPF panel that edits the basic properties of a circle design object: its name, line type, arc
 * type, background fill, border thickness and size. Assigning MyData sets the DataContext and runs
 * ShowInitial, which loads the selectors and then runs every ShowUpdate step. The parent panel
 * later calls OnDesignSettingsChanged and OnDataPropertyChanged to refresh limits, unit labels and
 * the background interlock. Each editor's Updating and Updated events are forwarded to the parent
 * through SetBasicUpdating and SetBasicUpdated. m_bDataContextChanged holds back UpdatedData from
 * a DataContext change until ShowInitial has finished.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.UI.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Circle
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public partial class SetBasic : PanelContentBase
    {
        /// <summary>
        /// Resource keys looked up through GetString, plus the limits used when validating input.
        /// </summary>
        private class Const
        {
            #region (DescriptionContent)
            /// <summary>
            /// Title and content key pairs that UIElement_IsKeyboardFocusWithinChanged shows in the
            /// parent's description area when the matching control gains keyboard focus.
            /// </summary>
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
                internal struct ArcType
                {
                    internal const string Title = "ArcType.DescriptionTitle";
                    internal const string Content = "ArcType.DescriptionContent";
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
            #region (Formatting)
            /// <summary>
            /// Keys for the unit-dependent captions; the current unit string is passed to GetString
            /// as the format argument.
            /// </summary>
            internal struct LblUnit
            {
                internal const string Content = "LblUnit.Content";
            }
            internal struct GrpSizeUnit
            {
                internal const string Header = "GrpSizeUnit.Header";
            }
            #endregion
            #region (Validation)
            /// <summary>
            /// Object name length bounds passed to LibUI.ValidateString: a name of 1 to 128
            /// characters passes the length check.
            /// </summary>
            internal struct ObjectName
            {
                internal struct Length
                {
                    internal const int Min = 1;
                    internal const int Max = 128;
                }
            }
            /// <summary>
            /// Tooltip text keys handed to the validators, which use them to build the warning
            /// message.
            /// </summary>
            internal struct ValidateToolTip
            {
                internal const string ObjectName = "ObjectName.ValidateToolTip";
                internal const string BorderThickness = "BorderThickness.ValidateToolTip";
                internal const string Height = "Height.ValidateToolTip";
                internal const string Width = "Width.ValidateToolTip";
            }
            #endregion
        }
        /// <summary>
        /// The owning panel. It receives ShowDescription, UpdatingData and UpdatedData, so it must
        /// be set before any focus or update event arrives.
        /// </summary>
        private Panel m_oParentPanel = null;
        /// <summary>
        /// Cleared by UserControlDataContextChanged and set again at the end of ShowInitial. While
        /// it is false, SetBasicUpdated does not report updates to the parent, so changes raised
        /// while the panel is being filled are not passed on as edits.
        /// </summary>
        private bool m_bDataContextChanged = false;
        /// <summary>
        /// The setter assigns DataContext before calling ShowInitial so that ShowInitial reads the
        /// new object. The getter yields null when DataContext is not a Circle, which is why the
        /// update methods check for null.
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.Circle MyData
        {
            set
            {
                DataContext = value;
                ShowInitial();
            }
            get
            {
                return DataContext as TELRIVIA.MLV5.Common.Design.Data.Circle;
            }
        }
        public override void SetFocus()
        {
            txtObjectName.Focus();
        }
        /// <summary>
        /// Stores the parent and hooks the spin edits' validation events. CoordinateSpinEdit passes
        /// each handler the current minimum and maximum along with the value.
        /// </summary>
        public SetBasic(Panel oParentPanel)
            : base(oParentPanel)
        {
            InitializeComponent();
            m_oParentPanel = oParentPanel;
            spnBorderThickness.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnBorderThickness_OnValidate);
            spnBorderThickness.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnBorderThickness_OnValidate);
            spnHeight.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnHeight_OnValidate);
            spnWidth.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnWidth_OnValidate);
        }
        /// <summary>
        /// A null name means that every design setting may have changed, so both the printer limits
        /// and the unit display are refreshed. Names not listed are ignored.
        /// </summary>
        public override void OnDesignSettingsChanged(string sPropertyName)
        {
            switch (sPropertyName)
            {
                #region (PrinterModel, PrinterDpm)
                case "PrinterModel":
                case "PrinterDpm":
                    ShowUpdatePrinter();
                    break;
                #endregion
                #region (CoordinateUnit)
                case "CoordinateUnit":
                    ShowUpdateUnit();
                    break;
                #endregion
                case null:
                    ShowUpdatePrinter();
                    ShowUpdateUnit();
                    break;
            }
        }
        /// <summary>
        /// Ignored until the control is initialized, because the handlers touch named child
        /// controls and MyData.
        /// </summary>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            if (!IsInitialized) return;
            switch (sPropertyName)
            {
                #region (Name)
                case "Name":
                    // Renames grouping entries from the previous name to the new one.
                    // BeforeObjectName is updated afterwards so that the next rename starts from
                    // this name; swapping the two lines would pass the new name as the old one.
                    Manager.Design.UpdateGroupingObjectName(BeforeObjectName, MyData.Name);
                    BeforeObjectName = MyData.Name;
                    break;
                #endregion
                #region (LineType)
                case "LineType":
                    ShowUpdateLineType();
                    break;
                #endregion
                #region (Arc)
                case "Arc":
                    ShowUpdateArc();
                    break;
                #endregion
                #region (IsBackground)
                case "IsBackground":
                    ShowUpdateIsBackground();
                    break;
                #endregion
                #region (Height, Width)
                case "Height":
                case "Width":
                    ShowUpdateSize();
                    break;
                #endregion
            }
        }
        #region (ƒƒ\ƒbƒh)
        /// <summary>
        /// The finally block sets m_bDataContextChanged even when the method returns early because
        /// the control is not initialized, or when a step throws. Parent updates therefore resume
        /// in every case.
        /// </summary>
        private void ShowInitial()
        {
            try
            {
                if (!IsInitialized) return;
                m_oParentPanel.ShowDescription();
                // The enum value is used directly as the list index, so the dropdown items must be
                // in the same order as the enum members.
                drpLineType.SelectedIndex = Convert.ToInt32(this.MyData.LineType);
                ctlArcType.SelectedIndex = Convert.ToInt32(this.MyData.Arc);
                // Records the starting name so that the first rename in OnDataPropertyChanged has
                // a previous value to replace.
                BeforeObjectName = MyData.Name;
                ShowUpdatePrinter();
                ShowUpdateUnit();
                ShowUpdateLineType();
                ShowUpdateArc();
                ShowUpdateIsBackground();
                ShowUpdateSize();
            }
            finally
            {
                m_bDataContextChanged = true;
            }
        }
        /// <summary>
        /// Sets the spin edit ranges from the current printer. For the Telrivia printer device
        /// type, height and width may run from 8 dots up to the printer's print area; for other
        /// device types the maximum is 1456 mm converted at the printer's dots per mm. Border
        /// thickness runs from 1 dot up to 99 dots, or up to 100 mm converted. Values above a
        /// maximum are lowered to it. For example, a circle 800 dots high on a print area 600 dots
        /// high becomes 600. Values below a minimum are not raised here.
        /// </summary>
        private void ShowUpdatePrinter()
        {
            int nMin = 8;
            int nMinDot = 1;
            #region (Height)
            if (!IsInitialized) return;
            PrinterInfo poPrinterInfo = Manager.Design.PrinterInfo;
            // With no printer information the ranges and data are left as they are.
            if (poPrinterInfo == null) return;
            int nMaxDot;
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                nMaxDot = poPrinterInfo.Area.Height;
            }
            else
            {
                nMaxDot = TELRIVIA.MLV5.Common.Design.Library.MmToDot(poPrinterInfo.Device.Dpm, 1456m);
            }
            spnHeight.SetDotRange(Manager.Design.CoordinateUnit, poPrinterInfo.Device.Dpm, nMin, nMaxDot);
            if (this.MyData.Height > nMaxDot) this.MyData.Height = nMaxDot;
            #endregion
            #region (Width)
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                nMaxDot = poPrinterInfo.Area.Width;
            }
            else
            {
                nMaxDot = TELRIVIA.MLV5.Common.Design.Library.MmToDot(poPrinterInfo.Device.Dpm, 1456m);
            }
            spnWidth.SetDotRange(Manager.Design.CoordinateUnit, poPrinterInfo.Device.Dpm, nMin, nMaxDot);
            if (this.MyData.Width > nMaxDot) this.MyData.Width = nMaxDot;
            #endregion
            #region (BorderThickness)
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                nMaxDot = 99;
            }
            else
            {
                nMaxDot = TELRIVIA.MLV5.Common.Design.Library.MmToDot(poPrinterInfo.Device.Dpm, 100d);
            }
            spnBorderThickness.SetDotRange(Manager.Design.CoordinateUnit, poPrinterInfo.Device.Dpm, nMinDot, nMaxDot);

            if (this.MyData.BorderThickness > nMaxDot) this.MyData.BorderThickness = nMaxDot;
            #endregion
        }
        /// <summary>
        /// Rewrites the unit captions and switches the three spin edits to the current coordinate
        /// unit, so their displayed values follow the unit.
        /// </summary>
        private void ShowUpdateUnit()
        {
            if (!IsInitialized) return;
            string sUnitString = Manager.Design.CoordinateUnitString;
            lblBorderThicknessUnit.Content = GetString("LblUnit.Content", sUnitString);
            grpSize.Header = GetString("GrpSizeUnit.Header", sUnitString);
            EnumCoordinateUnit eUnit = Manager.Design.CoordinateUnit;
            spnBorderThickness.CoordinateUnit = eUnit;
            spnHeight.CoordinateUnit = eUnit;
            spnWidth.CoordinateUnit = eUnit;
        }
        /// <summary>
        /// Background fill is allowed only for a solid full circle. Any other combination disables
        /// the checkbox and clears IsBackground, so a stored flag cannot outlive the shape that
        /// allowed it.
        /// </summary>
        private void ShowUpdateLineType()
        {
            if (MyData == null) return;
            if (MyData.LineType == EnumLineType.Solid && MyData.Arc == EnumArc.FullCircle)
            {
                chkIsBackground.IsEnabled = true;
            }
            else
            {
                chkIsBackground.IsEnabled = false;
                MyData.IsBackground = false;
            }
        }
        /// <summary>
        /// Applies the same rule as ShowUpdateLineType, triggered by a change of the arc type
        /// instead of the line type.
        /// </summary>
        private void ShowUpdateArc()
        {
            if (MyData == null) return;
            if (MyData.LineType == EnumLineType.Solid && MyData.Arc == EnumArc.FullCircle)
            {
                chkIsBackground.IsEnabled = true;
            }
            else
            {
                chkIsBackground.IsEnabled = false;
                MyData.IsBackground = false;
            }
        }
        /// <summary>
        /// The checkbox is shown only for the Telrivia printer device type. When the background
        /// flag is set, this method forces a solid full circle and locks both selectors. This
        /// mirrors the rule in ShowUpdateLineType and ShowUpdateArc from the other side, so the
        /// flag and the shape stay consistent.
        /// </summary>
        private void ShowUpdateIsBackground()
        {
            if (MyData == null)
            {
                return;
            }
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                chkIsBackground.Visibility = Visibility.Visible;
            }
            else
            {
                chkIsBackground.Visibility = Visibility.Collapsed;
            }
            if (this.MyData.IsBackground)
            {
                this.MyData.LineType = EnumLineType.Solid;
                drpLineType.IsEnabled = false;
                this.MyData.Arc = EnumArc.FullCircle;
                ctlArcType.IsEnabled = false;
            }
            else
            {
                drpLineType.IsEnabled = true;
                ctlArcType.IsEnabled = true;
            }
        }
        /// <summary>
        /// Recomputes only the border thickness range, using the design's DotDensity rather than
        /// the printer's dots per mm, and lowers the thickness to the new maximum. For example, on
        /// the Telrivia device type a thickness of 120 dots becomes 99.
        /// </summary>
        private void ShowUpdateSize()
        {
            int nMinDot = 1;
            if (MyData == null)
            {
                return;
            }
            // Default maximum, which the device-type branch below replaces in both cases.
            int nMaxDot = 99;
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                nMaxDot = 99;
            }
            else
            {
                nMaxDot = TELRIVIA.MLV5.Common.Design.Library.MmToDot(Manager.Design.DotDensity, 100d);
            }
            spnBorderThickness.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, nMinDot, nMaxDot);

            if (this.MyData.BorderThickness > nMaxDot)
            {
                this.MyData.BorderThickness = nMaxDot;
            }
        }
        #endregion
        #region (ƒCƒxƒ“ƒg)
        #region (‰æ–ÊŠÔÀ•W)
        /// <summary>
        /// Notifies the parent only once the control is loaded, so events raised during
        /// construction are not reported.
        /// </summary>
        private void SetBasicUpdating()
        {
            if (IsLoaded) m_oParentPanel.UpdatingData();
        }
        /// <summary>
        /// Requires both a loaded control and a finished ShowInitial before telling the parent that
        /// data changed.
        /// </summary>
        private void SetBasicUpdated()
        {
            if (IsLoaded && m_bDataContextChanged) m_oParentPanel.UpdatedData();
        }
        #endregion
        /// <summary>
        /// Holds back UpdatedData until ShowInitial has filled the panel for the new object.
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            m_bDataContextChanged = false;
        }
        #region (ƒCƒxƒ“ƒg - ƒIƒuƒWƒFƒNƒg¼ - ƒIƒuƒWƒFƒNƒg¼)
        /// <summary>
        /// Checks only while keyboard focus is inside this panel, so values set by code are not
        /// flagged. The checks run in order: length, then blank or space names, then an unchanged
        /// name, then duplicates. Keeping the circle's own current name is accepted before the
        /// duplicate lookup, which would otherwise report the circle's own name as already in use.
        /// </summary>
        private void txtObjectName_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (MyData == null) return;
            if (!IsKeyboardFocusWithin) return;
            string sMsg;
            if (LibUI.ValidateString(e.Value, false, Const.ObjectName.Length.Min, Const.ObjectName.Length.Max, EnumValidateType.None, GetString(Const.ValidateToolTip.ObjectName), out sMsg) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
            else
            {
                e.IsValid = true;
                // A true result rejects the name, with the message supplied by the design manager.
                if (Manager.Design.IsSpaceObjectName(e.Value.ToString(), out sMsg))
                {
                    e.IsValid = false;
                    e.SetError(sMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                }
                else if (!string.IsNullOrEmpty(MyData.Name) && MyData.Name == e.Value.ToString())
                {
                    e.IsValid = true;
                }
                else if (Manager.Design.IsExistsObjectName(e.Value.ToString(), out sMsg) == EnumExistsResult.Exist)
                {
                    e.IsValid = false;
                    e.SetError(sMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                }
                else
                {
                    e.IsValid = true;
                }
            }
        }
        private void txtObjectName_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }
        private void txtObjectName_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #region (ƒCƒxƒ“ƒg - ü‚ÌŽí—Þ - ü‚ÌŽí—Þ)
        private void drpLineType_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }
        private void drpLineType_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #region (ƒCƒxƒ“ƒg - ü‚Ì‘¾‚³ - ü‚Ì‘¾‚³)
        /// <summary>
        /// Min and Max arrive from the spin edit and are converted to decimal for
        /// LibUI.ValidateNumber. With a range of 1 to 99, an entry of 120 fails and the warning is
        /// shown on the editor.
        /// </summary>
        private void spnBorderThickness_OnValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e, object Min, object Max)
        {
            if (MyData == null) return;
            if (!IsKeyboardFocusWithin) return;
            string sMsg;
            if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), GetString(Const.ValidateToolTip.BorderThickness), out sMsg) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
            else
            {
                e.IsValid = true;
            }
        }
        private void spnBorderThickness_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }
        private void spnBorderThickness_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #region (ƒCƒxƒ“ƒg - ü‚ÌŽí—Þ - ‰~‚ÌŽí—Þ)
        private void ctlArcType_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }
        private void ctlArcType_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #region (ƒCƒxƒ“ƒg - ü‚ÌŽí—Þ - ‰~‚ÌŽí—Þ)
        private void chkIsBackground_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }
        private void chkIsBackground_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #region (ƒCƒxƒ“ƒg - ‚‚³ - ‚‚³)
        /// <summary>
        /// Same check as the border thickness, using the height range set by ShowUpdatePrinter and
        /// the height tooltip text.
        /// </summary>
        private void spnHeight_OnValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e, object Min, object Max)
        {
            if (MyData == null) return;
            if (!IsKeyboardFocusWithin) return;
            string sMsg;
            if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), GetString(Const.ValidateToolTip.Height), out sMsg) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
            else
            {
                e.IsValid = true;
            }
        }
        private void spnHeight_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }
        private void spnHeight_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #region (ƒCƒxƒ“ƒg - •‚³ - •‚³)
        /// <summary>
        /// Same check as the height, using the width range and the width tooltip text.
        /// </summary>
        private void spnWidth_OnValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e, object Min, object Max)
        {
            if (MyData == null) return;
            if (!IsKeyboardFocusWithin) return;
            string sMsg;
            if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), GetString(Const.ValidateToolTip.Width), out sMsg) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
            else
            {
                e.IsValid = true;
            }
        }
        private void spnWidth_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }
        private void spnWidth_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        /// <summary>
        /// Handles focus entering or leaving any of the editors. On gaining focus, the sender is
        /// matched by reference and its description key pair is shown; an unmatched sender shows
        /// nothing new. On losing focus, the parent's default description is restored.
        /// </summary>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (sender == txtObjectName) { ShowDescription(Const.Description.ObjectName.Title, Const.Description.ObjectName.Content); }
                else if (sender == drpLineType) { ShowDescription(Const.Description.LineType.Title, Const.Description.LineType.Content); }
                else if (sender == spnBorderThickness) { ShowDescription(Const.Description.BorderThickness.Title, Const.Description.BorderThickness.Content); }
                else if (sender == ctlArcType) { ShowDescription(Const.Description.ArcType.Title, Const.Description.ArcType.Content); }
                else if (sender == chkIsBackground) { ShowDescription(Const.Description.IsBackground.Title, Const.Description.IsBackground.Content); }
                else if (sender == spnHeight) { ShowDescription(Const.Description.Height.Title, Const.Description.Height.Content); }
                else if (sender == spnWidth) { ShowDescription(Const.Description.Width.Title, Const.Description.Width.Content); }
            }
            else
            {
                m_oParentPanel.ShowDescription();
            }
        }
        #endregion
    }
}
