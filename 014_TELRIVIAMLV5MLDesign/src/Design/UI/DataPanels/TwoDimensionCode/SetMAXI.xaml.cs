/*
 * Edits the MaxiCode settings of a two-dimensional code element inside a parent panel. The panel
 * binds to the parent's data object and fills the mode drop-down from an enum. It then shows or
 * hides the service class, country code and post code rows according to the selected mode. Each
 * editor validates only while keyboard focus is inside the panel, and wraps every edit in the
 * parent's UpdatingData and UpdatedData calls. A "Mode" data change refreshes the rows and resets
 * the post code value for that mode, and focus changes drive the parent's description area.
 */
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Editors = DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.TwoDimensionCode
{
    /// <summary>
    /// SetMAXI.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SetMaxi : PanelContentBase
    {
        #region Fields
        #region DependencyProperty

        /// <summary>
        /// Backing store for MaxiModeItems, null by default; the constructor assigns the real list
        /// after InitializeComponent.
        /// </summary>
        public static readonly DependencyProperty MaxiModeItemsProperty = DependencyProperty.Register(
            "MaxiModeItems", typeof(List<Editors.ComboBoxEditItem>), typeof(SetMicroPdf), new PropertyMetadata(null));

        #endregion

        /// <summary>
        /// Owning panel that supplies the data object, the description area and the
        /// UpdatingData/UpdatedData notifications. It is set once in the constructor, which
        /// dereferences it at once, and every handler then uses it without a null check.
        /// </summary>
        private Panel m_oParentPanel;
        /// <summary>
        /// Gate read by SetBasicUpdated. It is cleared on every DataContext change and set again
        /// only in the finally block of ShowInitial, so UpdatedData reaches the parent only once
        /// the panel has shown its initial state.
        /// </summary>
        private Boolean m_bDataContextChanged;
        #endregion

        #region Constructors
        /// <summary>
        /// InitializeComponent must run first so the named editors exist. DataContext then becomes
        /// the parent's data object, which MyData reads back as a TwoDimensionCode.
        /// </summary>
        public SetMaxi(Panel oParentPanel)
        {
            this.InitializeComponent();

            this.m_oParentPanel = oParentPanel;
            this.DataContext = oParentPanel.Data;

            // The rest of the class casts drpMode.SelectedIndex straight to EnumMAXICodeMode, so
            // the order of these items must match the enum's numeric values.
            this.MaxiModeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumMAXICodeMode));
        }
        #endregion

        #region Properties
        /// <summary>
        /// Typed view of DataContext that yields null for any other context type; each validate
        /// handler then returns without touching the event arguments.
        /// </summary>
        private TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode MyData
        {
            get
            {
                if (this.DataContext is TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode)
                {
                    return (TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode)this.DataContext;
                }

                return null;
            }
        }

        public List<Editors.ComboBoxEditItem> MaxiModeItems
        {
            get { return (List<Editors.ComboBoxEditItem>)GetValue(MaxiModeItemsProperty); }
            // Private setter, so only this class replaces the list.
            private set { SetValue(MaxiModeItemsProperty, value); }
        }
        #endregion

        #region Event Methods
        /// <summary>
        /// Receives the name of a changed data property; only "Mode" is handled and every other
        /// name is ignored.
        /// </summary>
        public override void OnDataPropertyChanged(String sPropertyName)
        {
            switch (sPropertyName)
            {
                case "Mode":
                    // Visibility is switched first, and then the post code value that belongs to
                    // the newly selected mode is reset.
                    this.ShowUpdateMode();
                    this.UpdatePostCode();
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Methods
        #region UI Methods
        /// <summary>
        /// Runs from Loaded and returns early before initialization. Even then, or when an
        /// exception goes to HandleException, the finally block still raises m_bDataContextChanged.
        /// </summary>
        private void ShowInitial()
        {
            try
            {
                if (this.IsInitialized == false)
                {
                    return;
                }

                this.m_oParentPanel.ShowDescription();
                this.ShowUpdateMode();
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
            finally
            {
                this.m_bDataContextChanged = true;
            }
        }


        /// <summary>
        /// Picks the rows from drpMode.SelectedIndex, not from the data object. Delivery_Numeric
        /// shows the numeric spin editor for the post code and Delivery_AlphaNumeric shows the text
        /// box. Any other mode keeps only the mode row.
        /// </summary>
        private void ShowUpdateMode()
        {
            if (this.IsInitialized == false)
            {
                return;
            }

            switch ((EnumMAXICodeMode)this.drpMode.SelectedIndex)
            {
                case EnumMAXICodeMode.Delivery_Numeric:
                    this.grdMode.Visibility = Visibility.Visible;
                    this.grdServiceClass.Visibility = Visibility.Visible;
                    this.grdCountryCode.Visibility = Visibility.Visible;
                    this.grdPostCode.Visibility = Visibility.Visible;
                    this.spnPostCode.Visibility = Visibility.Visible;
                    this.txtPostCode.Visibility = Visibility.Collapsed;
                    // Re-reads the bound value into the editor that has just become visible.
                    this.spnPostCode.UpdateTarget();
                    break;

                case EnumMAXICodeMode.Delivery_AlphaNumeric:
                    this.grdMode.Visibility = Visibility.Visible;
                    this.grdServiceClass.Visibility = Visibility.Visible;
                    this.grdCountryCode.Visibility = Visibility.Visible;
                    this.grdPostCode.Visibility = Visibility.Visible;
                    this.spnPostCode.Visibility = Visibility.Collapsed;
                    this.txtPostCode.Visibility = Visibility.Visible;
                    this.txtPostCode.UpdateTarget();
                    break;

                // The post code editors keep their previous visibility here; their container
                // grdPostCode is collapsed, which hides both of them.
                default:
                    this.grdMode.Visibility = Visibility.Visible;
                    this.grdServiceClass.Visibility = Visibility.Collapsed;
                    this.grdCountryCode.Visibility = Visibility.Collapsed;
                    this.grdPostCode.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Resets the post code property that matches the selected mode. The numeric mode gets 0
        /// and the alphanumeric mode gets "000000", six characters, which is the length
        /// txtPostCode_Validate requires. Any other mode gets String.Empty in PostCode. Nothing
        /// changes when the settings object is not a MAXICodeSettings.
        /// </summary>
        private void UpdatePostCode()
        {
            MAXICodeSettings oSettings = this.MyData.TwoDimensionCodeSettings as MAXICodeSettings;
            if (oSettings == null)
            {
                return;
            }

            switch ((EnumMAXICodeMode)this.drpMode.SelectedIndex)
            {
                case EnumMAXICodeMode.Delivery_Numeric:
                    oSettings.PostCodeMode2 = default(Int32);
                    break;

                case EnumMAXICodeMode.Delivery_AlphaNumeric:
                    oSettings.PostCodeMode3 = "000000";
                    break;

                default:
                    oSettings.PostCode = String.Empty;
                    break;
            }
        }

        /// <summary>
        /// Shared by every Updated handler. It forwards UpdatedData only while the control is
        /// loaded and m_bDataContextChanged is set, so value changes from a rebinding before
        /// ShowInitial are not reported.
        /// </summary>
        private void SetBasicUpdated()
        {
            if (this.IsLoaded)
            {
                if (this.m_bDataContextChanged)
                {
                    this.m_oParentPanel.UpdatedData();
                }
            }
        }

        #endregion
        #endregion

        #region Event Methods
        #region Panel Methods
        /// <summary>
        /// Shared focus handler. When an editor gains focus, it shows the title and content that
        /// GetString resolves for that editor; both post code editors use one description. Other
        /// senders do nothing on gain. Losing focus always falls back to the parameterless
        /// ShowDescription.
        /// </summary>
        private void UIElement_IsKeyboardFocusWithinChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((Boolean)e.NewValue == true)
            {
                if (sender == this.drpMode)
                {
                    String sTitle = base.GetString(Const.Description.Mode.Title);
                    String sContent = base.GetString(Const.Description.Mode.Content);
                    this.m_oParentPanel.ShowDescription(sTitle, sContent);
                }
                else if (sender == this.spnServiceClass)
                {
                    String sTitle = base.GetString(Const.Description.ServiceClass.Title);
                    String sContent = base.GetString(Const.Description.ServiceClass.Content);
                    this.m_oParentPanel.ShowDescription(sTitle, sContent);
                }
                else if (sender == this.spnCountryCode)
                {
                    String sTitle = base.GetString(Const.Description.CountryCode.Title);
                    String sContent = base.GetString(Const.Description.CountryCode.Content);
                    this.m_oParentPanel.ShowDescription(sTitle, sContent);
                }
                else if (sender == this.spnPostCode)
                {
                    String sTitle = base.GetString(Const.Description.PostCode.Title);
                    String sContent = base.GetString(Const.Description.PostCode.Content);
                    this.m_oParentPanel.ShowDescription(sTitle, sContent);
                }
                else if (sender == this.txtPostCode)
                {
                    String sTitle = base.GetString(Const.Description.PostCode.Title);
                    String sContent = base.GetString(Const.Description.PostCode.Content);
                    this.m_oParentPanel.ShowDescription(sTitle, sContent);
                }
            }
            else
            {
                this.m_oParentPanel.ShowDescription();
            }
        }
        #endregion

        #region Common Methods

        #region UserControl
        /// <summary>
        /// Only Loaded, through ShowInitial, sets the flag again. If the context changes while the
        /// control stays loaded, UpdatedData stays suppressed until the next Loaded event.
        /// </summary>
        private void UserControlDataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            this.m_bDataContextChanged = false;
        }

        private void UserControl_Loaded(Object sender, RoutedEventArgs e)
        {
            this.ShowInitial();
        }
        #endregion

        #region Mode
        /// <summary>
        /// Checks only IsLoaded, not m_bDataContextChanged, so UpdatingData can be sent while
        /// SetBasicUpdated holds back the matching UpdatedData.
        /// </summary>
        private void drpMode_Updating(Object sender, EventArgs e)
        {
            if (this.IsLoaded)
            {
                this.m_oParentPanel.UpdatingData();
            }
        }

        private void drpMode_Updated(Object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #region ServiceClass
        /// <summary>
        /// Validates only while keyboard focus is within this panel; otherwise e.IsValid is left as
        /// the editor set it. The value goes to LibUI.ValidateNumber with bounds 1 and 999. A
        /// failure marks it invalid with a warning-level message from the validator, and exceptions
        /// go to HandleException.
        /// </summary>
        private void spnServiceClass_Validate(Object sender, Editors.ValidationEventArgs e)
        {
            if (this.MyData == null) { return; }

            if (this.IsKeyboardFocusWithin == true)
            {
                try
                {
                    String sError = null;

                    Decimal dMinValue = 1, dMaxValue = 999;
                    if (LibUI.ValidateNumber(e.Value, null, null, dMinValue, dMaxValue, base.GetString(Const.ValidateToolTip.ServiceClass), out sError) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sError, ErrorType.Warning);
                        return;
                    }

                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    this.HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Same IsLoaded-only guard as the mode editor before UpdatingData is sent.
        /// </summary>
        private void spnServiceClass_Updating(Object sender, EventArgs e)
        {
            if (this.IsLoaded)
            {
                this.m_oParentPanel.UpdatingData();
            }
        }

        private void spnServiceClass_Updated(Object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #region CountryCode
        /// <summary>
        /// Same flow as the service class check, with the same bounds of 1 and 999 and the country
        /// code tooltip text.
        /// </summary>
        private void spnCountryCode_Validate(Object sender, Editors.ValidationEventArgs e)
        {
            if (this.MyData == null) { return; }

            if (this.IsKeyboardFocusWithin == true)
            {
                try
                {
                    String sError = null;

                    Decimal dMinValue = 1, dMaxValue = 999;
                    if (LibUI.ValidateNumber(e.Value, null, null, dMinValue, dMaxValue, base.GetString(Const.ValidateToolTip.CountryCode), out sError) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sError, ErrorType.Warning);
                        return;
                    }

                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    this.HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Same IsLoaded-only guard before UpdatingData.
        /// </summary>
        private void spnCountryCode_Updating(Object sender, EventArgs e)
        {
            if (this.IsLoaded)
            {
                this.m_oParentPanel.UpdatingData();
            }
        }

        private void spnCountryCode_Updated(Object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #region PostCode
        /// <summary>
        /// Numeric post code check used in Delivery_Numeric mode. The bounds are 0 and 999999999,
        /// so at most nine digits.
        /// </summary>
        private void spnPostCode_Validate(Object sender, Editors.ValidationEventArgs e)
        {
            if (this.MyData == null) { return; }

            if (this.IsKeyboardFocusWithin == true)
            {
                try
                {
                    String sError = null;

                    Decimal dMinValue = default(Decimal), dMaxValue = 999999999;
                    if (LibUI.ValidateNumber(e.Value, null, null, dMinValue, dMaxValue, base.GetString(Const.ValidateToolTip.PostCode), out sError) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sError, ErrorType.Warning);
                        return;
                    }

                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    this.HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Same IsLoaded-only guard before UpdatingData.
        /// </summary>
        private void spnPostCode_Updating(Object sender, EventArgs e)
        {
            if (this.IsLoaded)
            {
                this.m_oParentPanel.UpdatingData();
            }
        }

        private void spnPostCode_Updated(Object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }


        /// <summary>
        /// Text post code check used in Delivery_AlphaNumeric mode. The minimum and maximum length
        /// are both 6, so only a six-character value passes; "000000", the value UpdatePostCode
        /// writes, has that length.
        /// </summary>
        private void txtPostCode_Validate(Object sender, Editors.ValidationEventArgs e)
        {
            if (this.MyData == null) { return; }

            if (this.IsKeyboardFocusWithin == true)
            {
                try
                {
                    String sError = null;

                    Int32 iMinLength = 6, iMaxLength = 6;
                    if (LibUI.ValidateString(e.Value, true, iMinLength, iMaxLength, EnumValidateType.None, base.GetString(Const.ValidateToolTip.PostCode), out sError) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sError, ErrorType.Warning);
                        return;
                    }

                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    this.HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Same IsLoaded-only guard before UpdatingData for the text post code.
        /// </summary>
        private void txtPostCode_Updating(Object sender, EventArgs e)
        {
            if (this.IsLoaded)
            {
                this.m_oParentPanel.UpdatingData();
            }
        }

        private void txtPostCode_Updated(Object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion
        #endregion
        #endregion

        #region Subclass
        /// <summary>
        /// Resource keys passed to GetString. The Description pairs feed the focus handler and the
        /// ValidateToolTip keys feed the validators.
        /// </summary>
        private class Const
        {
            #region Nested Types
            internal struct Description
            {
                #region Mode
                internal struct Mode
                {
                    internal const String Title = "Mode.DescriptionTitle";
                    internal const String Content = "Mode.DescriptionContent";
                }
                #endregion

                #region ServiceClass
                internal struct ServiceClass
                {
                    internal const String Title = "ServiceClass.DescriptionTitle";
                    internal const String Content = "ServiceClass.DescriptionContent";
                }
                #endregion

                #region CountryCode
                internal struct CountryCode
                {
                    internal const String Title = "CountryCode.DescriptionTitle";
                    internal const String Content = "CountryCode.DescriptionContent";
                }
                #endregion

                #region PostCode
                internal struct PostCode
                {
                    internal const String Title = "PostCode.DescriptionTitle";
                    internal const String Content = "PostCode.DescriptionContent";
                }
                #endregion
            }

            /// <summary>
            /// Keys whose text is handed to the validators for their error messages; both post code
            /// editors share the PostCode key.
            /// </summary>
            internal struct ValidateToolTip
            {
                internal const String ServiceClass = "ServiceClass.ValidateToolTip";
                internal const String CountryCode = "CountryCode.ValidateToolTip";
                internal const String PostCode = "PostCode.ValidateToolTip";
            }
            #endregion
        }
        #endregion
    }
}
