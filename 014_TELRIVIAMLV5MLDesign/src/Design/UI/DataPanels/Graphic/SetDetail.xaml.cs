/*
 * Drives the detail editor for a Graphic design object that is bound as the DataContext through
 * MyData. Setting MyData runs ShowInitial, which refreshes the printer-dependent size ranges, the
 * unit display, the print-method-driven visibility of the size, ratio and area groups, and the
 * allowed ratio range. Later setting changes and data property notifications reach the same
 * refresh methods through OnDesignSettingsChanged and OnDataPropertyChanged. Each editor's
 * Updating and Updated events are forwarded to the parent panel, and Updated is held back after a
 * data-context change until ShowInitial has finished. Typed sizes and ratios are range-checked
 * only while keyboard focus is inside this control, and focus changes swap the description text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.UI;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Graphic
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// Interaction logic for SetDetail.xaml
    /// </summary>
    public partial class SetDetail : PanelContentBase
    {
        /// <summary>DesignSettings のプロパティ名</summary>
        private class DesignSettingsPropertyName : DesignSettings.PropertyName { }

        /// <summary>Graphic が変更を通知するプロパティ名</summary>
        private class GraphicPropertyName : DesignObject.BasePropertyName
        {
            /// <summary>
            /// These values are compared against the property name passed to OnDataPropertyChanged,
            /// so they must equal the names the Graphic data reports; UpdateShape is inherited from
            /// the base name class.
            /// </summary>
            public const string PrintMethod = "PrintMethod";
            public const string IsFinenessRatio = "IsFinenessRatio";
            public const string ConvertMethod = "ConvertMethod";
        }

        #region Constructor

        /// <summary>
        /// The parent panel goes to the base constructor and is also kept in m_oParentPanel,
        /// because description text and update notifications are sent to it directly.
        /// </summary>
        public SetDetail(Panel oParentPanel)
            : base(oParentPanel)
        {
            InitializeComponent();

            //---------------------------------------------------------------------
            // Initial variables.
            m_oParentPanel = oParentPanel;

            //---------------------------------------------------------------------
            // Set event handlers.
            spnSizeHeight.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnSizeHeight_OnValidate);
            // Both size spin edits hand their own Min and Max to these handlers, whereas the ratio
            // validators below read their limits from fields set by UpdateRangeImageRatio.
            spnSizeWidth.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnSizeWidth_OnValidate);

            //---------------------------------------------------------------------
            // Create ComboBoxEdit items.
            this.PrintMethodItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumPrintMethod));
            // Each list holds one item per member of its enum and is built only once, here;
            // ShowInitial later shows or hides the None convert item in place rather than
            // rebuilding the list.
            this.ConvertMethodItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumConvertMethod));
            this.StretchModeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumStretchMode));
        }

        #endregion Constructor

        #region Dependency Properties

        #region PrintMethodItems

        /// <summary>
        /// Item source for the print-method combo box; the setter is private, so only the
        /// constructor fills it and the list instance stays the same for the control's lifetime.
        /// </summary>
        public static readonly DependencyProperty PrintMethodItemsProperty = DependencyProperty.Register("PrintMethodItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic));
        public List<ComboBoxEditItem> PrintMethodItems
        {
            get
            {
                return GetValue(PrintMethodItemsProperty) as List<ComboBoxEditItem>;
            }
            private set
            {
                SetValue(PrintMethodItemsProperty, value);
            }
        }

        #endregion PrintMethodItems

        #region ConvertMethodItems

        /// <summary>
        /// Item source for the convert-method combo box, whose None entry is shown or collapsed per
        /// device type in ShowInitial.
        /// </summary>
        public static readonly DependencyProperty ConvertMethodItemsProperty = DependencyProperty.Register("ConvertMethodItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic));
        public List<ComboBoxEditItem> ConvertMethodItems
        {
            get
            {
                return GetValue(ConvertMethodItemsProperty) as List<ComboBoxEditItem>;
            }
            private set
            {
                SetValue(ConvertMethodItemsProperty, value);
            }
        }

        #endregion ConvertMethodItems

        #region StretchModeItems

        /// <summary>
        /// Item source for the stretch-mode combo box, which ShowInitial only makes visible for one
        /// device type.
        /// </summary>
        public static readonly DependencyProperty StretchModeItemsProperty = DependencyProperty.Register("StretchModeItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic));
        public List<ComboBoxEditItem> StretchModeItems
        {
            get
            {
                return GetValue(StretchModeItemsProperty) as List<ComboBoxEditItem>;
            }
            private set
            {
                SetValue(StretchModeItemsProperty, value);
            }
        }

        #endregion StretchModeItems

        #endregion Dependency Properties

        #region Properties

        #region MyData

        /// <summary>
        /// Hides the base MyData with the Graphic type; reading returns null whenever the
        /// DataContext is not a Graphic, which is why most methods below check for null first.
        /// </summary>
        public new Common.Design.Data.Graphic MyData
        {
            get
            {
                return this.DataContext as Common.Design.Data.Graphic;
            }
            set
            {
                // The DataContext is replaced before ShowInitial runs, so every refresh below
                // already reads the new object.
                this.DataContext = value;

                ShowInitial();
            }
        }

        #endregion MyData

        #endregion Properties

        #region Methods

        #region Abstract Methods Implementation

        #region OnDesignSettingsChanged

        /// <summary>
        /// Refreshes only what a changed design setting affects; any other property name falls
        /// through to the empty default.
        /// </summary>
        public override void OnDesignSettingsChanged(string sPropertyName)
        {
            switch (sPropertyName)
            {
                // A null name means any setting may have changed, so both the printer ranges and
                // the unit display are refreshed.
                case null:
                    this.ShowUpdatePrinter();
                    this.ShowUpdateUnit();
                    break;

                // A printer model or resolution change alters only the spin edit ranges, not the
                // unit text.
                case DesignSettingsPropertyName.PrinterModel:
                case DesignSettingsPropertyName.PrinterDpm:
                    this.ShowUpdatePrinter();
                    break;

                // A coordinate-unit change updates the group header and the units of both size
                // spin edits.
                case "CoordinateUnit":
                    this.ShowUpdateUnit();
                    break;

                default:
                    break;
            }
        }

        #endregion OnDesignSettingsChanged

        #region OnDataPropertyChanged

        /// <summary>
        /// Maps a Graphic property change to the one refresh it needs; other names do nothing here.
        /// </summary>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            switch (sPropertyName)
            {
                case GraphicPropertyName.PrintMethod:
                    this.ShowUpdatePrintMethod();
                    break;

                case GraphicPropertyName.IsFinenessRatio:
                    this.ShowUpdateAreaAlignment();
                    break;

                // A shape update can change the default size, so the allowed ratio range is
                // recomputed.
                case GraphicPropertyName.UpdateShape:
                    this.UpdateRangeImageRatio();
                    break;

                case GraphicPropertyName.ConvertMethod:
                    // Only a pasted graphic whose entry method is Path is reloaded, from the
                    // absolute path resolved from its stored file name; any other graphic keeps
                    // its current data when the convert method changes.
                    if ((MyData.GraphicType == EnumGraphicType.Paste) && (MyData.EntryMethod == EnumEntryMethod.Path))
                    {
                        MyData.UpdateGraphicData(Manager.File.GetAbsoluteFilePath(MyData.FileName), false);
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion OnDataPropertyChanged

        #endregion Abstract Methods Implementation

        /// <summary>
        /// Full refresh after MyData is set, in a fixed order: description, convert items,
        /// stretch-mode visibility, design settings, units, print-method visibility and finally the
        /// ratio range.
        /// </summary>
        private void ShowInitial()
        {
            try
            {
                // Returning early here still runs the finally block, so the Updated gate reopens
                // even when nothing could be shown yet.
                if (!this.IsInitialized)
                {
                    return;
                }

                // Resets the parent's description text to its default for the newly bound object.
                this.m_oParentPanel.ShowDescription();

                //---------------------------------------------------------------------
                // Show registered data.
                if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    // For this device type the None conversion is not offered; for every other
                    // device type it is shown again, so switching device types restores it.
                    LibUI.SetVisibilityItemSource(this.ConvertMethodItems, EnumConvertMethod.None, Visibility.Collapsed);
                }
                else
                {
                    LibUI.SetVisibilityItemSource(this.ConvertMethodItems, EnumConvertMethod.None, Visibility.Visible);
                }

                // The stretch-mode dropdown uses the opposite rule from the None item: visible
                // only for that same device type.
                this.drpStretchMode.Visibility = (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter) ? Visibility.Visible : Visibility.Collapsed;

                this.ShowUpdateDesignSettings();
                this.ShowUpdateUnit();
                this.ShowUpdatePrintMethod();
                // The ratio range comes last because it needs both the bound data and printer
                // info, and it returns quietly if either is null.
                this.UpdateRangeImageRatio();
            }
            finally
            {
                // Setting the flag in finally reopens SetBasicUpdated after a data-context change
                // even if a refresh step above throws or returns early.
                this.m_bDataContextChanged = true;
            }

        }

        /// <summary>
        /// Combined printer and unit refresh, matching what a null settings name triggers.
        /// </summary>
        private void ShowUpdateDesignSettings()
        {
            this.ShowUpdatePrinter();
            this.ShowUpdateUnit();
        }

        private void ShowUpdatePrinter()
        {
            // Margin value passed to both spin edits when their dot range is set.
            int nEdgeMargin = 8;

            // If it cannot be initialized.
            if (!this.IsInitialized)
            {
                return;
            }

            PrinterInfo oPrinterInfo = Manager.Design.PrinterInfo;

            // Without printer info the spin edits keep whatever range they had before.
            if (oPrinterInfo == null)
            {
                return;
            }

            // Get the coordinate unit for Design.
            EnumCoordinateUnit enumUnit = Manager.Design.CoordinateUnit;

            // Set the range information for SpinEdits.
            this.spnSizeHeight.SetDotRange(enumUnit, oPrinterInfo.Device.Dpm, nEdgeMargin, oPrinterInfo.Area.Height);
            // Height is bounded by the printable area's height and width by its width, both using
            // the same unit, resolution and margin.
            this.spnSizeWidth.SetDotRange(enumUnit, oPrinterInfo.Device.Dpm, nEdgeMargin, oPrinterInfo.Area.Width);
        }

        /// <summary>
        /// Updates the size group header and both spin edits for the design's current coordinate
        /// unit; a no-op before initialization.
        /// </summary>
        private void ShowUpdateUnit()
        {
            // If it cannot be initialized.
            if (!this.IsInitialized)
            {
                return;
            }

            // The header text comes from a resource string with the unit name filled in.
            this.grpSize.Header = GetString("GrpSizeUnit.Header", Manager.Design.CoordinateUnitString);

            EnumCoordinateUnit enumUnit = Manager.Design.CoordinateUnit;
            // Both size spin edits must share the design's unit so their values and ranges are
            // read the same way.
            this.spnSizeHeight.CoordinateUnit = enumUnit;
            this.spnSizeWidth.CoordinateUnit = enumUnit;
        }

        private void ShowUpdatePrintMethod()
        {

            // With no bound Graphic the group visibility is left as it was, and the alignment
            // refresh is also skipped.
            if (MyData == null)
            {
                return;
            }

            #region IF_PrintMethod.Stretch

            // Each print method selects which editors are visible. Area shows size and
            // alignment, Size shows size only, Rate shows the ratio group only, and Printer
            // and any other method show none of them.
            if (MyData.PrintMethod == EnumPrintMethod.Area)
            {
                this.grpSize.Visibility = Visibility.Visible;
                this.grpRatio.Visibility = Visibility.Collapsed;

                this.grdAreaDefinition.Visibility = Visibility.Visible;
            }

            #endregion IF_PrintMethod.Stretch

            #region IF_PrintMethod.Fit

            else if (MyData.PrintMethod == EnumPrintMethod.Size)
            {
                this.grpSize.Visibility = Visibility.Visible;
                this.grpRatio.Visibility = Visibility.Collapsed;

                this.grdAreaDefinition.Visibility = Visibility.Collapsed;
            }

            #endregion IF_PrintMethod.Fit

            #region IF_PrintMethod.Ratio

            else if (MyData.PrintMethod == EnumPrintMethod.Rate)
            {
                this.grpSize.Visibility = Visibility.Collapsed;
                this.grpRatio.Visibility = Visibility.Visible;

                this.grdAreaDefinition.Visibility = Visibility.Collapsed;
            }

            #endregion IF_PrintMethod.Ratio

            #region IF_PrintMethod.StretchRatio

            else if (MyData.PrintMethod == EnumPrintMethod.Printer)
            {
                this.grpSize.Visibility = Visibility.Collapsed;
                this.grpRatio.Visibility = Visibility.Collapsed;

                this.grdAreaDefinition.Visibility = Visibility.Collapsed;
            }

            #endregion IF_PrintMethod.StretchRatio

            #region IF_PrintMethod_others

            else
            {
                this.grpSize.Visibility = Visibility.Collapsed;
                this.grpRatio.Visibility = Visibility.Collapsed;

                this.grdAreaDefinition.Visibility = Visibility.Collapsed;
            }

            #endregion IF_PrintMethod_others

            // Alignment enabling depends on the print method, so it is refreshed after every
            // print-method change.
            this.ShowUpdateAreaAlignment();
        }

        /// <summary>
        ///  Update range of Image Ratio
        /// </summary>
        private void UpdateRangeImageRatio()
        {
            // Without printer info or bound data the previous limits stay in place, which for a
            // fresh control are the fields' default zeros.
            if (Manager.Design.PrinterInfo == null || this.MyData == null)
            {
                return;
            }

            //Width Ratio
            this.m_nWidthRatioMin = 1.0;
            // Start from a 1.0 to 1000.0 percent range; below, only the bound on the side where
            // the default size had to be adjusted is replaced.
            this.m_nWidthRatioMax = 1000.0;

            // The default size is passed through the printer limit check, and the result is
            // compared against the unadjusted default.
            IntSize CheckedSize = this.MyData.CheckSizeRange(this.MyData.DefaultSize, Manager.Design.PrinterInfo);

            // The ratio is the checked width as a percentage of the default, rounded to one
            // decimal; for example a default width of 400 checked down to 300 gives 75.0, and one
            // raised to 500 gives 125.0.
            double dWidthRatio = ((double)CheckedSize.Width / this.MyData.DefaultSize.Width) * 100.0;
            dWidthRatio = Math.Round(dWidthRatio, 1); //Rounds the decimal value

            // A smaller checked width lowers the maximum (75.0 in the example), and a larger one
            // raises the minimum (125.0); an equal width leaves the 1.0 to 1000.0 range unchanged.
            if (CheckedSize.Width < this.MyData.DefaultSize.Width)
            {
                this.m_nWidthRatioMax = dWidthRatio;
            }
            else if (CheckedSize.Width > this.MyData.DefaultSize.Width)
            {
                this.m_nWidthRatioMin = dWidthRatio;
            }

            //Height Ratio
            this.m_nHeightRatioMin = 1.0;
            this.m_nHeightRatioMax = 1000.0;

            // Height follows the same rule independently of width, so the two axes can end up with
            // different limits.
            double dHeightRatio = ((double)CheckedSize.Height / this.MyData.DefaultSize.Height) * 100.0;
            dHeightRatio = Math.Round(dHeightRatio, 1); //Rounds the decimal value

            if (CheckedSize.Height < this.MyData.DefaultSize.Height)
            {
                this.m_nHeightRatioMax = dHeightRatio;
            }
            else if (CheckedSize.Height > this.MyData.DefaultSize.Height)
            {
                this.m_nHeightRatioMin = dHeightRatio;
            }
        }

        /// <summary>
        /// Enables the six alignment toggles together or disables them together; they are never
        /// partly enabled.
        /// </summary>
        private void ShowUpdateAreaAlignment()
        {
            if (MyData == null)
            {
                return;
            }

            // Alignment applies only when the print method is Area and the fineness-ratio flag is
            // set; any other combination falls through to disable all six toggles.
            if (this.MyData.PrintMethod == EnumPrintMethod.Area && this.MyData.IsFinenessRatio)
            {
                this.tglAlignT.IsEnabled = true;
                this.tglAlignM.IsEnabled = true;
                this.tglAlignB.IsEnabled = true;
                this.tglAlignL.IsEnabled = true;
                this.tglAlignC.IsEnabled = true;
                this.tglAlignR.IsEnabled = true;
                return;
            }
            
            this.tglAlignT.IsEnabled = false;
            this.tglAlignM.IsEnabled = false;
            this.tglAlignB.IsEnabled = false;
            this.tglAlignL.IsEnabled = false;
            this.tglAlignC.IsEnabled = false;
            this.tglAlignR.IsEnabled = false;
            return;
        }

        /// <summary>
        /// Tells the parent an edit is starting, but only once the control is loaded, so events
        /// raised while the visual tree is being built are not reported.
        /// </summary>
        private void SetBasicUpdating()
        {
            if (IsLoaded)
            {
                m_oParentPanel.UpdatingData();
            }
        }

        /// <summary>
        /// The end-of-edit notice also requires m_bDataContextChanged, so editor updates caused by
        /// rebinding to a new Graphic do not reach the parent before ShowInitial has finished.
        /// </summary>
        private void SetBasicUpdated()
        {
            if (IsLoaded && m_bDataContextChanged)
            {
                m_oParentPanel.UpdatedData();
            }
        }

        /// <summary>
        /// Every Updating and Updated handler in this control forwards to the same two helpers, so
        /// the parent sees a matching begin and end notice for each edit.
        /// </summary>
        private void drpPrintMethod_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }

        private void drpPrintMethod_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        private void chkIsFinenessSize_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }

        private void chkIsFinenessSize_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        /// <summary>
        /// Restores the graphic's default size as one undoable step.
        /// </summary>
        private void btnResetSize_Click(object sender, RoutedEventArgs e)
        {
            // The undo state is captured before the reset, and it is registered only when
            // ResetDefaultSize reports a change, so a reset that changes nothing adds no undo
            // entry.
            DesignUndoBufferInfo undoBuffer = Manager.Design.RegistSelectedObjectUndoReady();
            if (this.MyData.ResetDefaultSize())
            {
                undoBuffer.Regist();
            }
        }

        /// <summary>
        /// Checks a typed height against the Min and Max the spin edit supplies; with no bound
        /// Graphic the result is left unset.
        /// </summary>
        private void spnSizeHeight_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            if (this.MyData == null)
            {
                return;
            }

            // Validation runs only while keyboard focus is inside this control, so values set by
            // code while focus is elsewhere are not rejected here.
            if (this.IsKeyboardFocusWithin)
            {
                string sErrorMessage;
                string sToolTip = GetString("SizeHeight.ValidateToolTip");

                // Min and Max arrive as objects and are converted to decimal for the shared number
                // check; a result other than OK marks the value invalid with the returned message.
                if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), sToolTip, out sErrorMessage) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sErrorMessage);
                }
                else
                {
                    e.IsValid = true;
                }
            }
        }

        private void spnSizeHeight_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }

        private void spnSizeHeight_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        /// <summary>
        /// Same check as for height, using the width spin edit's own limits and the width tooltip.
        /// </summary>
        private void spnSizeWidth_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            if (this.MyData == null)
            {
                return;
            }

            if (this.IsKeyboardFocusWithin)
            {
                string sErrorMessage;
                string sToolTip = GetString("SizeWidth.ValidateToolTip");

                if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), sToolTip, out sErrorMessage) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sErrorMessage);
                }
                else
                {
                    e.IsValid = true;
                }
            }
        }

        private void spnSizeWidth_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }

        private void spnSizeWidth_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        private void chkIsFinenessRatio_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }

        private void chkIsFinenessRatio_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        /// <summary>
        /// Uses the same default-size reset and undo handling as the size reset button.
        /// </summary>
        private void btnResetRatio_Click(object sender, RoutedEventArgs e)
        {
            DesignUndoBufferInfo undoBuffer = Manager.Design.RegistSelectedObjectUndoReady();
            if (this.MyData.ResetDefaultSize())
            {
                undoBuffer.Regist();
            }           
        }

        /// <summary>
        /// The ratio limits come from UpdateRangeImageRatio rather than from the editor, so they
        /// follow the printer's clamping of the default size.
        /// </summary>
        private void spnRatioHeight_Validate(object sender, ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            if (this.IsKeyboardFocusWithin)
            {
                string sErrorMessage;
                string sToolTip = GetString("RatioHeight.ValidateToolTip");

                // The double limits are cast to decimal for the shared check; until
                // UpdateRangeImageRatio has run both are 0.
                decimal nMin = (decimal)m_nHeightRatioMin;
                decimal nMax = (decimal)m_nHeightRatioMax;

                if (LibUI.ValidateNumber(e.Value, null, null, nMin, nMax, sToolTip, out sErrorMessage) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sErrorMessage);
                }
                else
                {
                    e.IsValid = true;
                }
            }
        }

        private void spnRatioHeight_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }

        private void spnRatioHeight_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        /// <summary>
        /// Width ratio check, identical in structure to the height one but using the width limits.
        /// </summary>
        private void spnRatioWidth_Validate(object sender, ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            if (this.IsKeyboardFocusWithin)
            {
                string sErrorMessage;
                string sToolTip = GetString("RatioWidth.ValidateToolTip");

                decimal nMin = (decimal)m_nWidthRatioMin;
                decimal nMax = (decimal)m_nWidthRatioMax;

                if (LibUI.ValidateNumber(e.Value, null, null, nMin, nMax, sToolTip, out sErrorMessage) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sErrorMessage);
                }
                else
                {
                    e.IsValid = true;
                }
            }
        }

        private void spnRatioWidth_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }

        private void spnRatioWidth_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        #endregion Methods

        #region Events

        /// <summary>
        /// Clearing this flag blocks SetBasicUpdated until ShowInitial sets it again after the new
        /// data has been shown.
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.m_bDataContextChanged = false;
        }

        /// <summary>
        /// When focus enters a known control, that control's description title and text are shown;
        /// when focus leaves, the parent shows its default description.
        /// </summary>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // Each sender is matched by reference to one of the named controls; a control not
                // listed here changes nothing on gaining focus.
                if (sender == this.drpPrintMethod)
                {
                    ShowDescription(Const.Description.PrintMethod.Title, Const.Description.PrintMethod.Content);
                }
                else if (sender == this.chkIsFinenessSize)
                {
                    ShowDescription(Const.Description.IsFinenessSize.Title, Const.Description.IsFinenessSize.Content);
                }
                else if (sender == this.btnResetSize)
                {
                    ShowDescription(Const.Description.ResetSize.Title, Const.Description.ResetSize.Content);
                }
                else if (sender == this.spnSizeHeight)
                {
                    ShowDescription(Const.Description.SizeHeight.Title, Const.Description.SizeHeight.Content);
                }
                else if (sender == this.spnSizeWidth)
                {
                    ShowDescription(Const.Description.SizeWidth.Title, Const.Description.SizeWidth.Content);
                }
                else if (sender == this.chkIsFinenessRatio)
                {
                    ShowDescription(Const.Description.IsFinenessRatio.Title, Const.Description.IsFinenessRatio.Content);
                }
                else if (sender == this.btnResetRatio)
                {
                    ShowDescription(Const.Description.ResetRatio.Title, Const.Description.ResetRatio.Content);
                }
                else if (sender == this.spnRatioHeight)
                {
                    ShowDescription(Const.Description.RatioHeight.Title, Const.Description.RatioHeight.Content);
                }
                else if (sender == this.spnRatioWidth)
                {
                    ShowDescription(Const.Description.RatioWidth.Title, Const.Description.RatioWidth.Content);
                }
                else if (sender == this.tglAlignT)
                {
                    ShowDescription(Const.Description.AlignT.Title, Const.Description.AlignT.Content);
                }
                else if (sender == this.tglAlignM)
                {
                    ShowDescription(Const.Description.AlignM.Title, Const.Description.AlignM.Content);
                }
                else if (sender == this.tglAlignB)
                {
                    ShowDescription(Const.Description.AlignB.Title, Const.Description.AlignB.Content);
                }
                else if (sender == this.tglAlignL)
                {
                    ShowDescription(Const.Description.AlignL.Title, Const.Description.AlignL.Content);
                }
                else if (sender == this.tglAlignC)
                {
                    ShowDescription(Const.Description.AlignC.Title, Const.Description.AlignC.Content);
                }
                else if (sender == this.tglAlignR)
                {
                    ShowDescription(Const.Description.AlignR.Title, Const.Description.AlignR.Content);
                }
                else if (sender == this.drpConvertMethod)
                {
                    ShowDescription(Const.Description.ConvertMethod.Title, Const.Description.ConvertMethod.Content);
                }
                else if (sender == this.drpStretchMode)
                {
                    ShowDescription(Const.Description.StretchMode.Title, Const.Description.StretchMode.Content);
                }
            }
            else
            {
                // Losing focus always restores the parent's default description, whichever control
                // lost it.
                m_oParentPanel.ShowDescription();
            }
        }

        #endregion Events

        #region Private Field

        /// <summary>
        /// The parent panel from the constructor; it receives description requests and the updating
        /// and updated notices.
        /// </summary>
        private Panel m_oParentPanel;
        /// <summary>
        /// Gate for SetBasicUpdated: false from a data-context change until ShowInitial ends, true
        /// otherwise; it starts false, so no Updated notice is sent before the first ShowInitial.
        /// </summary>
        private bool m_bDataContextChanged = false;
        /// <summary>
        /// Percentage limits for the ratio validators, rewritten by every UpdateRangeImageRatio
        /// call that has printer info and data.
        /// </summary>
        double m_nWidthRatioMin;
        double m_nWidthRatioMax;
        double m_nHeightRatioMin;
        double m_nHeightRatioMax;
        /// <summary>
        /// The convert-method, stretch-mode and alignment editors below use the same update
        /// forwarding as the others.
        /// </summary>
        private void drpConvertMethod_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }

        private void drpConvertMethod_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        private void drpStretchMode_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }

        private void drpStretchMode_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        private void SetAlignment_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }

        private void SetAlignment_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        #endregion

        #region Const

        /// <summary>
        /// Resource keys for text looked up at runtime, grouped by the control they describe.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Each nested struct pairs a title key and a content key for ShowDescription, one pair
            /// per control that can take focus.
            /// </summary>
            internal struct Description
            {
                internal struct AlignB
                {
                    internal const string Title = "AlignB.DescriptionTitle";
                    internal const string Content = "AlignB.DescriptionContent";
                }

                internal struct AlignC
                {
                    internal const string Title = "AlignC.DescriptionTitle";
                    internal const string Content = "AlignC.DescriptionContent";
                }

                internal struct AlignL
                {
                    internal const string Title = "AlignL.DescriptionTitle";
                    internal const string Content = "AlignL.DescriptionContent";
                }

                internal struct AlignM
                {
                    internal const string Title = "AlignM.DescriptionTitle";
                    internal const string Content = "AlignM.DescriptionContent";
                }

                internal struct AlignR
                {
                    internal const string Title = "AlignR.DescriptionTitle";
                    internal const string Content = "AlignR.DescriptionContent";
                }

                internal struct AlignT
                {
                    internal const string Title = "AlignT.DescriptionTitle";
                    internal const string Content = "AlignT.DescriptionContent";
                }

                internal struct ConvertMethod
                {
                    internal const string Title = "ConvertMethod.DescriptionTitle";
                    internal const string Content = "ConvertMethod.DescriptionContent";
                }

                internal struct IsFinenessRatio
                {
                    internal const string Title = "IsFinenessRatio.DescriptionTitle";
                    internal const string Content = "IsFinenessRatio.DescriptionContent";
                }

                internal struct IsFinenessSize
                {
                    internal const string Title = "IsFinenessSize.DescriptionTitle";
                    internal const string Content = "IsFinenessSize.DescriptionContent";
                }

                internal struct PrintMethod
                {
                    internal const string Title = "PrintMethod.DescriptionTitle";
                    internal const string Content = "PrintMethod.DescriptionContent";
                }

                internal struct RatioHeight
                {
                    internal const string Title = "RatioHeight.DescriptionTitle";
                    internal const string Content = "RatioHeight.DescriptionContent";
                }

                internal struct RatioWidth
                {
                    internal const string Title = "RatioWidth.DescriptionTitle";
                    internal const string Content = "RatioWidth.DescriptionContent";
                }

                internal struct ResetRatio
                {
                    internal const string Title = "ResetRatio.DescriptionTitle";
                    internal const string Content = "ResetRatio.DescriptionContent";
                }

                internal struct ResetSize
                {
                    internal const string Title = "ResetSize.DescriptionTitle";
                    internal const string Content = "ResetSize.DescriptionContent";
                }

                internal struct SizeHeight
                {
                    internal const string Title = "SizeHeight.DescriptionTitle";
                    internal const string Content = "SizeHeight.DescriptionContent";
                }

                internal struct SizeWidth
                {
                    internal const string Title = "SizeWidth.DescriptionTitle";
                    internal const string Content = "SizeWidth.DescriptionContent";
                }

                internal struct StretchMode
                {
                    internal const string Title = "StretchMode.DescriptionTitle";
                    internal const string Content = "StretchMode.DescriptionContent";
                }
            }

            /// <summary>
            /// Key for the size group header, which is formatted with the current unit name.
            /// </summary>
            internal struct GrpSizeUnit
            {
                internal const string Header = "GrpSizeUnit.Header";


            }

            /// <summary>
            /// Keys for the tooltip text passed to the number checks in the four validators.
            /// </summary>
            internal struct ValidateToolTip
            {
                internal const string SizeHeight = "SizeHeight.ValidateToolTip";

                internal const string SizeWidth = "SizeWidth.ValidateToolTip";

                internal const string RatioHeight = "RatioHeight.ValidateToolTip";

                internal const string RatioWidth = "RatioWidth.ValidateToolTip";
            }
        }

        #endregion Const
    }
}
