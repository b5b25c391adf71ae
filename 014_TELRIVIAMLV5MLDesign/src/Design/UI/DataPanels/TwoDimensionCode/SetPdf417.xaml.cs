/*
 * Code-behind for a WPF panel that edits PDF417 barcode settings held in its parent panel's data
 * object. When the control loads, ShowInitial refreshes the description area, shows or hides the
 * automatic-row button, computes the millimetre width label and clamps module width and pitch to
 * the connected printer's limits. Each spin editor checks its value against a numeric range, but
 * only while keyboard focus is inside the panel. Each edit calls the parent's UpdatingData before
 * the change and, once initial display is done, UpdatedData after it, with m_bDataContextChanged
 * gating the second call. Gaining focus on a control shows a localized title and description keyed
 * by the Const strings, and losing focus clears it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.App;


namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.TwoDimensionCode
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetPdf417.xaml 的互動邏輯
    /// </summary>
    public partial class SetPdf417 : PanelContentBase
    {
        #region 資料成員
        /// <summary>
        /// Gates SetBasicUpdated: while false, finished edits are not reported to the parent panel.
        /// ShowInitial's finally block sets it to true and UserControlDataContextChanged sets it
        /// back to false.
        /// </summary>
        private bool m_bDataContextChanged = false; // Set as true, when the initial values have been shown.
        /// <summary>
        /// Owner panel, set once in the constructor; every description, UpdatingData and
        /// UpdatedData call goes through it, so it must not be null.
        /// </summary>
        private Panel m_oParentPanel = null;
        /// <summary>Address constants.</summary>
        private class Const
        {
            /// <summary>Address constants of Message.</summary>
            public class Message
            {
                /// <summary>
                /// Keys passed to GetString to fetch the text of the two information and warning
                /// message boxes opened by button clicks.
                /// </summary>
                public struct BtnSymbolRowAuto
                {
                    public const string Text = "BtnSymbolRowAuto.MsgBoxTxt";
                }

                public struct BtnCutPdfWarn
                {
                    public const string Text = "BtnCutPdfWarn.MsgBoxTxt";
                }
            }

            /// <summary>Address constants of ValidateToolTip.</summary>
            public class ValidateToolTip
            {
                /// <summary>
                /// Keys for the field names passed to LibUI.ValidateNumber, one for each spin
                /// editor that has a Validate handler.
                /// </summary>
                public const string MinModuleWidth = "MinModuleWidth.ValidateToolTip";
                public const string MinModulePitch = "MinModulePitch.ValidateToolTip";
                public const string SecurityLevel = "SecurityLevel.ValidateToolTip";
                public const string DataCodeWord = "DataCodeWord.ValidateToolTip";
                public const string SymbolLineCount = "SymbolLineCount.ValidateToolTip";
            }


            /// <summary>Address constants of Description.</summary>
            public class Description
            {
                #region MinModuleWidth
                /// <summary>Address constants of MinModuleWidth.</summary>
                public struct MinModuleWidth
                {
                    /// <summary>
                    /// Each Description struct pairs a Title key and a Content key, which the focus
                    /// handler resolves through GetString and passes to
                    /// m_oParentPanel.ShowDescription.
                    /// </summary>
                    public const string Title = "MinModuleWidth.DescriptionTitle";
                    public const string Content = "MinModuleWidth.DescriptionContent";
                }
                #endregion

                #region MinModuleWidthWarning
                /// <summary>Address constants of MinModuleWidthWarning.</summary>
                public struct MinModuleWidthWarning
                {
                    public const string Title = "MinModuleWidthWarning.DescriptionTitle";
                    public const string Content = "MinModuleWidthWarning.DescriptionContent";
                }
                #endregion

                #region MinModulePitch
                /// <summary>Address constants of MinModulePitch.</summary>
                public struct MinModulePitch
                {
                    public const string Title = "MinModulePitch.DescriptionTitle";
                    public const string Content = "MinModulePitch.DescriptionContent";
                }
                #endregion

                #region SecurityLevel
                /// <summary>Address constants of SecurityLevel.</summary>
                public struct SecurityLevel
                {
                    public const string Title = "SecurityLevel.DescriptionTitle";
                    public const string Content = "SecurityLevel.DescriptionContent";
                }
                #endregion

                #region IsAutoDataCodeWord
                /// <summary>Address constants of IsAutoDataCodeWord.</summary>
                public struct IsAutoDataCodeWord
                {
                    public const string Title = "IsAutoDataCodeWord.DescriptionTitle";
                    public const string Content = "IsAutoDataCodeWord.DescriptionContent";
                }
                #endregion

                #region DataCodeWord
                /// <summary>Address constants of DataCodeWord.</summary>
                public struct DataCodeWord
                {
                    public const string Title = "DataCodeWord.DescriptionTitle";
                    public const string Content = "DataCodeWord.DescriptionContent";
                }
                #endregion

                #region IsAutoSymbolLineCount
                /// <summary>Address constants of IsAutoSymbolLineCount.</summary>
                public struct IsAutoSymbolLineCount
                {
                    public const string Title = "IsAutoSymbolLineCount.DescriptionTitle";
                    public const string Content = "IsAutoSymbolLineCount.DescriptionContent";
                }
                #endregion

                #region SymbolLineCount
                /// <summary>Address constants of SymbolLineCount.</summary>
                public struct SymbolLineCount
                {
                    public const string Title = "SymbolLineCount.DescriptionTitle";
                    public const string Content = "SymbolLineCount.DescriptionContent";
                }
                #endregion 

                #region BtnSymbolRowAuto
                /// <summary>Address constants of BtnSymbolRowAuto.</summary>
                public struct BtnSymbolRowAuto
                {
                    public const string Title = "BtnSymbolRowAuto.DescriptionTitle";
                    public const string Content = "BtnSymbolRowAuto.DescriptionContent";
                }
                #endregion

                #region IsTruncationPrint
                /// <summary>Address constants of IsTruncationPrint.</summary>
                public struct IsTruncationPrint
                {
                    public const string Title = "IsTruncationPrint.DescriptionTitle";
                    public const string Content = "IsTruncationPrint.DescriptionContent";
                }
                #endregion

                #region BtnCutPdfWarn
                /// <summary>Address constants of BtnCutPdfWarn.</summary>
                public struct BtnCutPdfWarn
                {
                    public const string Title = "BtnCutPdfWarn.DescriptionTitle";
                    public const string Content = "BtnCutPdfWarn.DescriptionContent";
                }
                #endregion

            }
        }
        #endregion

        #region 建構函式
        /// <summary>
        /// The DataContext is taken from oParentPanel.Data, so MyData yields a TwoDimensionCode
        /// only if the parent's data is of that type.
        /// </summary>
        public SetPdf417(Panel oParentPanel)
        {
            InitializeComponent();
            // Kept so the panel can show tool descriptions and report updates to the parent.
            m_oParentPanel = oParentPanel;  // 用來顯示工具不詳解，和貼更新註記
            // Setting DataContext here may also raise the DataContextChanged event, which leaves
            // m_bDataContextChanged false until ShowInitial runs on Loaded.
            this.DataContext = oParentPanel.Data;
        }
        #endregion

        #region 屬性
        /// <summary>
        /// Typed view of the DataContext, or null when it holds another type; the Validate handlers
        /// check for null and return early, leaving e.IsValid untouched.
        /// </summary>
        private TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode MyData
        {
            get
            {
                if (this.DataContext is TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode)
                {
                    return (TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode)this.DataContext;
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion

        #region 公開方法
        /// <summary>
        /// Only the "MinModuleWidth" name triggers a refresh of the millimetre label and warning
        /// button; every other property name is ignored.
        /// </summary>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            switch (sPropertyName)
            {
                default:
                    if (sPropertyName == "MinModuleWidth")
                    {
                        ShowUpdateMinModuleWidth();
                    }
                    break;
            }
        }
        #endregion

        #region 私有方法：顯示相關
        /// <summary>
        /// Called from the Loaded handler, so it can run each time the control is loaded again and
        /// resets the description, button visibility, width label and maximums on each run.
        /// </summary>
        private void ShowInitial() // 顯示初始值
        {
            try
            {
                // Returning here still runs the finally block, so m_bDataContextChanged becomes
                // true even when the controls were not ready.
                if (IsInitialized == false)
                {
                    return;
                }

                // Calling ShowDescription with no arguments resets the description area, the same
                // call the focus handler makes when focus leaves.
                m_oParentPanel.ShowDescription();
                SetVisibilityBtnSymbolRowAuto();
                ShowUpdateMinModuleWidth();
                // Runs after ShowUpdateMinModuleWidth, so the label is computed from the width
                // before any clamping done here.
                UpdateModuleMaxValue();

            }
            catch (Exception oException)
            {
                // Any exception is passed to HandleException, and the finally block still marks
                // the initial display as done.
                HandleException(oException);
            }
            finally
            {
                // Marks the initial display as done, so later Updated events reach
                // m_oParentPanel.UpdatedData.
                m_bDataContextChanged = true;
            }
        }
        /// <summary>
        /// The automatic-row button is shown only when both automatic boxes are checked; it is
        /// called on load and from each Checked and Unchecked handler of the two boxes.
        /// </summary>
        private void SetVisibilityBtnSymbolRowAuto()
        {
            // IsChecked is a nullable bool, so comparing with true counts an indeterminate box as
            // unchecked. Hidden keeps the button's layout space, unlike Collapsed.
            btnSymbolRowAuto.Visibility = (chkIsAutoDataCodeWord.IsChecked == true && chkIsAutoSymbolLineCount.IsChecked == true) ? Visibility.Visible : Visibility.Hidden;
        }
        /// <summary>
        /// Shows the module width in millimetres next to the dot-count editor and flags widths
        /// under 1/6 mm, but only for color printer devices.
        /// </summary>
        private void ShowUpdateMinModuleWidth()
        {
            if (IsInitialized == false)// Controls not initialized
            {
                return;
            }

            // When no settings exist or the device is not a color printer, both the label and the
            // warning button are collapsed and no width is computed.
            if (Manager.Design.HasSettings == false ||
                Manager.Design.Settings.DeviceType != EnumDeviceType.ColorPrinter)
            {
                lblMinModuleWidthValue.Visibility = Visibility.Collapsed;
                btnMinModuleWidthWarning.Visibility = Visibility.Collapsed;
                return;
            }

            // The "as" cast yields null for other two-dimension code settings, and in that case
            // the label and button keep their current visibility.
            PDF417Settings pdf417Settings = this.MyData.TwoDimensionCodeSettings as PDF417Settings;
            if (pdf417Settings != null)
            {
                // Divides the stored dot count by Manager.Design.DotDensity to get millimetres.
                // For example, a width of 3 with a density of 24 gives 0.125, shown as
                // "(0.1250mm)".
                double mmModuleWidth = pdf417Settings.MinModuleWidth / Manager.Design.DotDensity;
                lblMinModuleWidthValue.Visibility = Visibility.Visible;
                lblMinModuleWidthValue.Content = $"({mmModuleWidth:0.0000}mm)";

                // 1.0 / 6 is about 0.1667, so the 0.125 example shows the warning button, while 4
                // dots at the same density (0.1667) fall just over the limit and keep it
                // collapsed.
                if (mmModuleWidth < 1.0 / 6)
                {
                    btnMinModuleWidthWarning.Visibility = Visibility.Visible;
                }
                else
                {
                    btnMinModuleWidthWarning.Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Sets the spin editors' maximums to 9 for module width and 24 for pitch, or to the
        /// printer's limits when the Telrivia-printer and file-version condition holds, and lowers
        /// stored values that exceed them.
        /// </summary>
        private void UpdateModuleMaxValue()
        {
            int moduleWidthDefMax = 9;
            int modulePitchDefMax = 24;
            PrinterInfo pInfo = Manager.Design.PrinterInfo;

            // All three conditions must hold, the printer info being present, the device being a
            // Telrivia printer and the file-version check with 2 and MLV6 passing; otherwise the
            // defaults 9 and 24 stay in force.
            if (pInfo != null &&
                    Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter &&
                     Manager.File.IsMLFileVersionAtLeast(2, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6) == true)
            {
                // The same SymbolCommand limits are read again in the two Validate handlers, so
                // the editor maximum and the validation range agree.
                moduleWidthDefMax = pInfo.SymbolCommand.TwoDCodePDFModuleWidthMax;
                modulePitchDefMax = pInfo.SymbolCommand.TwoDCodePDFModulePitchMax;

                if (this.MyData.TwoDimensionCodeSettings is PDF417Settings pdf417Settings)
                {
                    // Writes straight to the settings object without UpdatingData or UpdatedData.
                    // For example, with a printer maximum of 6, a stored width of 8 becomes 6.
                    if (pdf417Settings.MinModuleWidth > moduleWidthDefMax)
                    {
                        pdf417Settings.MinModuleWidth = moduleWidthDefMax;
                    }

                    if (pdf417Settings.MinModulePitch > modulePitchDefMax)
                    {
                        pdf417Settings.MinModulePitch = modulePitchDefMax;
                    }
                }
            }

            //Update MaxValue
            spnMinModuleWidth.MaxValue = moduleWidthDefMax;
            // Applied in every branch, so the pitch editor's ceiling falls back to 24 whenever the
            // printer condition fails.
            spnMinModulePitch.MaxValue = modulePitchDefMax;
        }
        #endregion

        #region 私有方法：專用基制
        /// <summary>
        /// Every Updated handler ends here, so the parent is told about a finished edit only after
        /// ShowInitial has run since the last DataContext change.
        /// </summary>
        private void SetBasicUpdated()
        {
            if (m_bDataContextChanged == true)
            {
                m_oParentPanel.UpdatedData();
            }
        }
        #endregion

        #region 事件處理常式：界面相關
        /// <summary>
        /// Initial display is deferred to Loaded rather than done in the constructor.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ShowInitial();
        }
        /// <summary>
        /// When focus enters, the sender is matched against each control in turn and its Title and
        /// Content keys are resolved; a sender not in the chain leaves the description as it is.
        /// When focus leaves, the description area is reset.
        /// </summary>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (sender == spnMinModuleWidth)
                {
                    // Each branch resolves the title and content through GetString using the
                    // Description struct named after the focused control.
                    string sTitle = GetString(Const.Description.MinModuleWidth.Title);
                    string sCtnt = GetString(Const.Description.MinModuleWidth.Content);

                    m_oParentPanel.ShowDescription(sTitle, sCtnt);
                }
                else if (sender == btnMinModuleWidthWarning)
                {
                    string sTitle = GetString(Const.Description.MinModuleWidthWarning.Title);
                    string sCtnt = GetString(Const.Description.MinModuleWidthWarning.Content);

                    m_oParentPanel.ShowDescription(sTitle, sCtnt);
                }
                else if (sender == spnMinModulePitch)
                {
                    string sTitle = GetString(Const.Description.MinModulePitch.Title);
                    string sCtnt = GetString(Const.Description.MinModulePitch.Content);

                    m_oParentPanel.ShowDescription(sTitle, sCtnt);
                }
                else if (sender == spnSecurityLevel)
                {
                    string sTitle = GetString(Const.Description.SecurityLevel.Title);
                    string sCtnt = GetString(Const.Description.SecurityLevel.Content);

                    m_oParentPanel.ShowDescription(sTitle, sCtnt);
                }
                else if (sender == chkIsAutoDataCodeWord)
                {
                    string sTitle = GetString(Const.Description.IsAutoDataCodeWord.Title);
                    string sCtnt = GetString(Const.Description.IsAutoDataCodeWord.Content);

                    m_oParentPanel.ShowDescription(sTitle, sCtnt);
                }
                else if (sender == spnDataCodeWord)
                {
                    string sTitle = GetString(Const.Description.DataCodeWord.Title);
                    string sCtnt = GetString(Const.Description.DataCodeWord.Content);

                    m_oParentPanel.ShowDescription(sTitle, sCtnt);
                }
                else if (sender == chkIsAutoSymbolLineCount)
                {
                    string sTitle = GetString(Const.Description.IsAutoSymbolLineCount.Title);
                    string sCtnt = GetString(Const.Description.IsAutoSymbolLineCount.Content);

                    m_oParentPanel.ShowDescription(sTitle, sCtnt);
                }
                else if (sender == spnSymbolLineCount)
                {
                    string sTitle = GetString(Const.Description.SymbolLineCount.Title);
                    string sCtnt = GetString(Const.Description.SymbolLineCount.Content);

                    m_oParentPanel.ShowDescription(sTitle, sCtnt);
                }
                else if (sender == btnSymbolRowAuto)
                {
                    string sTitle = GetString(Const.Description.BtnSymbolRowAuto.Title);
                    string sCtnt = GetString(Const.Description.BtnSymbolRowAuto.Content);

                    m_oParentPanel.ShowDescription(sTitle, sCtnt);
                }
                else if (sender == chkIsTruncationPrint)
                {
                    string sTitle = GetString(Const.Description.IsTruncationPrint.Title);
                    string sCtnt = GetString(Const.Description.IsTruncationPrint.Content);

                    m_oParentPanel.ShowDescription(sTitle, sCtnt);
                }
                else if (sender == btnCutPdfWarn)
                {
                    string sTitle = GetString(Const.Description.BtnCutPdfWarn.Title);
                    string sCtnt = GetString(Const.Description.BtnCutPdfWarn.Content);

                    m_oParentPanel.ShowDescription(sTitle, sCtnt);
                }
            }
            else
            {
                // Focus left the element, so the default description is restored by the
                // parameterless call.
                m_oParentPanel.ShowDescription();
            }
        }
        /// <summary>
        /// Clears the flag so edits are not reported until the next ShowInitial run; that run
        /// happens only on Loaded.
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            m_bDataContextChanged = false;
        }
        #endregion

        #region 事件處理常式：設定值
        #region MinModuleWidth
        /// <summary>
        /// Allows 1 up to the printer's module-width maximum when the printer condition holds,
        /// otherwise 1 to 9, and uses the same test as UpdateModuleMaxValue.
        /// </summary>
        private void spnMinModuleWidth_Validate(object sender, ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // Validation runs only while keyboard focus is inside this panel, so values set while
            // focus is elsewhere are not checked here.
            if (IsKeyboardFocusWithin == true)
            {
                try
                {
                    string sErrMsg;

                    PrinterInfo pInfo = Manager.Design.PrinterInfo;
                    bool isValidMLVersion = (pInfo != null &&
                        Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter &&
                        Manager.File.IsMLFileVersionAtLeast(2, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6) == true);

                    decimal minValue = 1;
                    // pInfo is read only when isValidMLVersion is true, which already requires it
                    // to be non-null.
                    decimal maxValue = isValidMLVersion ? pInfo.SymbolCommand.TwoDCodePDFModuleWidthMax : 9;

                    // Any result other than OK marks the value invalid and attaches the returned
                    // message as a warning-level error on the editor.
                    if (LibUI.ValidateNumber(e.Value, null, null, minValue, maxValue, GetString(Const.ValidateToolTip.MinModuleWidth), out sErrMsg) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    }
                    else
                    {
                        e.IsValid = true;
                    }
                }
                catch (Exception oException)
                {
                    // An exception during validation is passed to HandleException without setting
                    // e.IsValid.
                    HandleException(oException);
                }
            }
        }
        /// <summary>
        /// Opens a warning message box whose text is looked up through Manager.Design.GetString
        /// with a fixed key, not through the local GetString or a Const key.
        /// </summary>
        private void btnMinModuleWidthWarning_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxBase.ShowWarnningLevelMessage(Manager.Design.GetString("MessageBoxText.W_UnreadableModuleWidth"), MessageBoxButton.OK);
        }
        #endregion
        #region MinModulePitch
        /// <summary>
        /// Same pattern as module width, with the printer's pitch maximum or 24 as the upper bound
        /// and 1 as the lower.
        /// </summary>
        private void spnMinModulePitch_Validate(object sender, ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            if (IsKeyboardFocusWithin == true)
            {
                try
                {
                    string sErrMsg;

                    PrinterInfo pInfo = Manager.Design.PrinterInfo;
                    bool isValidMLVersion = (pInfo != null &&
                        Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter &&
                        Manager.File.IsMLFileVersionAtLeast(2, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6) == true);

                    decimal minValue = 1;
                    // The fallback of 24 matches modulePitchDefMax in UpdateModuleMaxValue.
                    decimal maxValue = isValidMLVersion ? pInfo.SymbolCommand.TwoDCodePDFModulePitchMax : 24;

                    if (LibUI.ValidateNumber(e.Value, null, null, minValue, maxValue, GetString(Const.ValidateToolTip.MinModulePitch), out sErrMsg) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    }
                    else
                    {
                        e.IsValid = true;
                    }
                }
                catch (Exception oException)
                {
                    HandleException(oException);
                }
            }
        }
        /// <summary>
        /// Tells the parent a change is about to happen, with no flag check.
        /// </summary>
        private void spnMinModulePitch_Updating(object sender, EventArgs e)
        {
            m_oParentPanel.UpdatingData();
        }
        /// <summary>
        /// Reports the finished change through SetBasicUpdated, which is gated by
        /// m_bDataContextChanged.
        /// </summary>
        private void spnMinModulePitch_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #region SecurityLevel
        /// <summary>
        /// Security level is checked against a fixed range of 0 to 8, the nine PDF417
        /// error-correction levels, with no printer-specific limit.
        /// </summary>
        private void spnSecurityLevel_Validate(object sender, ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            if (IsKeyboardFocusWithin == true)
            {
                try
                {
                    string sErrMsg;

                    decimal minValue = 0;
                    decimal maxValue = 8;
                    if (LibUI.ValidateNumber(e.Value, null, null, minValue, maxValue, GetString(Const.ValidateToolTip.SecurityLevel), out sErrMsg) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    }
                    else
                    {
                        e.IsValid = true;
                    }
                }
                catch (Exception oException)
                {
                    HandleException(oException);
                }
            }
        }
        private void spnSecurityLevel_Updating(object sender, EventArgs e)
        {
            m_oParentPanel.UpdatingData();
        }
        private void spnSecurityLevel_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #region IsAutoDataCodeWord
        /// <summary>
        /// Checking or unchecking either automatic box re-evaluates whether the automatic-row
        /// button is shown.
        /// </summary>
        private void chkIsAutoDataCodeWord_Checked(object sender, RoutedEventArgs e)
        {
            SetVisibilityBtnSymbolRowAuto();
        }
        private void chkIsAutoDataCodeWord_Unchecked(object sender, RoutedEventArgs e)
        {
            SetVisibilityBtnSymbolRowAuto();
        }
        /// <summary>
        /// The check box joins the same Updating and Updated pair as the spin editors.
        /// </summary>
        private void chkIsAutoDataCodeWord_Updating(object sender, EventArgs e)
        {
            m_oParentPanel.UpdatingData();
        }
        private void chkIsAutoDataCodeWord_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #region DataCodeWord
        /// <summary>
        /// Fixed range of 1 to 30 with no printer-specific limit.
        /// </summary>
        private void spnDataCodeWord_Validate(object sender, ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            if (IsKeyboardFocusWithin == true)
            {
                try
                {
                    string sErrMsg;
                    decimal minValue = 1;
                    decimal maxValue = 30;

                    if (LibUI.ValidateNumber(e.Value, null, null, minValue, maxValue, GetString(Const.ValidateToolTip.DataCodeWord), out sErrMsg) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    }
                    else
                    {
                        e.IsValid = true;
                    }
                }
                catch (Exception oException)
                {
                    HandleException(oException);
                }
            }
        }
        private void spnDataCodeWord_Updating(object sender, EventArgs e)
        {
            m_oParentPanel.UpdatingData();
        }
        private void spnDataCodeWord_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #region IsAutoSymbolLineCount
        /// <summary>
        /// Mirrors the data-code-word box, since the button's visibility depends on both boxes.
        /// </summary>
        private void chkIsAutoSymbolLineCount_Checked(object sender, RoutedEventArgs e)
        {
            SetVisibilityBtnSymbolRowAuto();
        }
        private void chkIsAutoSymbolLineCount_Unchecked(object sender, RoutedEventArgs e)
        {
            SetVisibilityBtnSymbolRowAuto();
        }
        private void chkIsAutoSymbolLineCount_Updating(object sender, EventArgs e)
        {
            m_oParentPanel.UpdatingData();
        }
        private void chkIsAutoSymbolLineCount_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #region SymbolLineCount
        /// <summary>
        /// Fixed range of 3 to 90, the row-count range PDF417 allows.
        /// </summary>
        private void spnSymbolLineCount_Validate(object sender, ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            if (IsKeyboardFocusWithin == true)
            {
                try
                {
                    string sErrMsg;

                    decimal minValue = 3;
                    decimal maxValue = 90;
                    if (LibUI.ValidateNumber(e.Value, null, null, minValue, maxValue, GetString(Const.ValidateToolTip.SymbolLineCount), out sErrMsg) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    }
                    else
                    {
                        e.IsValid = true;
                    }
                }
                catch (Exception oException)
                {
                    HandleException(oException);
                }
            }
        }
        private void spnSymbolLineCount_Updating(object sender, EventArgs e)
        {
            m_oParentPanel.UpdatingData();
        }
        private void spnSymbolLineCount_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #region BtnSymbolRowAuto
        /// <summary>
        /// Only shows an information message from the BtnSymbolRowAuto key and does not change any
        /// setting.
        /// </summary>
        private void btnSymbolRowAuto_Click(object sender, RoutedEventArgs e)
        {// Click Event for Button
            MessageBoxBase.ShowInformationLevelMessage(GetString(Const.Message.BtnSymbolRowAuto.Text), MessageBoxButton.OK);
        }
        #endregion
        #region IsTruncationPrint
        /// <summary>
        /// The truncation check box follows the same Updating and Updated pattern but has no
        /// Checked handler that changes visibility.
        /// </summary>
        private void chkIsTruncationPrint_Updating(object sender, EventArgs e)
        {
            m_oParentPanel.UpdatingData();
        }
        private void chkIsTruncationPrint_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #region BtnCutPdfWarn
        /// <summary>
        /// Shows a warning-level message box from the BtnCutPdfWarn key and changes no data.
        /// </summary>
        private void btnCutPdfWarn_Click(object sender, RoutedEventArgs e)
        {// Click Event for Button
            MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.Message.BtnCutPdfWarn.Text), MessageBoxButton.OK);
        }
        #endregion
        /// <summary>
        /// Handler pair with generic names that follows the same pattern as the per-control
        /// Updating and Updated handlers.
        /// </summary>
        private void Data_Updating(object sender, EventArgs e)
        {
            m_oParentPanel.UpdatingData();
        }
        /// <summary>
        /// Goes through SetBasicUpdated, so it is also silent until the initial display has
        /// finished.
        /// </summary>
        private void Data_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
    }
}
