/*
 * Backs a WPF panel that edits the UHF RFID settings of an Rfid data object, turning groups of
 * controls on or off by the IC chip set in UHFSettings and by two checkboxes. Assigning MyData
 * rebinds the DataContext and runs ShowInitial. ShowInitial refreshes the chip-dependent controls,
 * subscribes to the parent panel's settings so later ICChip changes re-run the same refresh, and
 * shows a warning button for some printer models. Each editor's Updating event goes straight to
 * the parent panel, and its Updated event goes through SetBasicUpdated. SetBasicUpdated reports an
 * update only while m_bDataContextChanged is set, which is false from a DataContext change until
 * ShowInitial ends. Keyboard focus on an editor shows that editor's description in the parent
 * panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Rfid
{
    public partial class SetDetailUHF : PanelContentBase
    {
        #region Public Property

        /// <summary>
        /// Item list for the EPC lock dropdown, filled once in the constructor from
        /// EnumDataProtectionLock; the private setter means only this class can replace it.
        /// </summary>
        public static readonly DependencyProperty LockSpecificationEPCItemsProperty = DependencyProperty.Register("LockSpecificationEPCItems", typeof(List<ComboBoxEditItem>), typeof(SetDetailUHF), new PropertyMetadata(null));
        public List<ComboBoxEditItem> LockSpecificationEPCItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(LockSpecificationEPCItemsProperty); }
            private set { SetValue(LockSpecificationEPCItemsProperty, value); }
        }

        /// <summary>
        /// Item list for the USER lock dropdown, built from the same enum as the EPC list.
        /// </summary>
        public static readonly DependencyProperty LockSpecificationUSERItemsProperty = DependencyProperty.Register("LockSpecificationUSERItems", typeof(List<ComboBoxEditItem>), typeof(SetDetailUHF), new PropertyMetadata(null));
        public List<ComboBoxEditItem> LockSpecificationUSERItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(LockSpecificationUSERItemsProperty); }
            private set { SetValue(LockSpecificationUSERItemsProperty, value); }
        }

        /// <summary>
        /// Item list for the access-password lock dropdown, also built from EnumDataProtectionLock.
        /// </summary>
        public static readonly DependencyProperty LockSpecificationProtectItemsProperty = DependencyProperty.Register("LockSpecificationProtectItems", typeof(List<ComboBoxEditItem>), typeof(SetDetailUHF), new PropertyMetadata(null));
        public List<ComboBoxEditItem> LockSpecificationProtectItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(LockSpecificationProtectItemsProperty); }
            private set { SetValue(LockSpecificationProtectItemsProperty, value); }
        }

        /// <summary>
        /// Item list for the kill-password lock dropdown; unlike the other three lists it is built
        /// from EnumKillCodeLock.
        /// </summary>
        public static readonly DependencyProperty LockSpecificationDisableItemsProperty = DependencyProperty.Register("LockSpecificationDisableItems", typeof(List<ComboBoxEditItem>), typeof(SetDetailUHF), new PropertyMetadata(null));
        public List<ComboBoxEditItem> LockSpecificationDisableItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(LockSpecificationDisableItemsProperty); }
            private set { SetValue(LockSpecificationDisableItemsProperty, value); }
        }

        /// <summary>
        /// The getter returns null when the DataContext is not an Rfid. The setter clears the
        /// DataContext first, so a change notification fires even when the same object is assigned
        /// again, and it then rebuilds the UI through ShowInitial.
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.Rfid MyData
        {
            get { return this.DataContext as TELRIVIA.MLV5.Common.Design.Data.Rfid; }
            set { this.DataContext = null; this.DataContext = value; ShowInitial(); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public SetDetailUHF(Panel oPanel)
            : base(oPanel)
        {
            InitializeComponent();

            // Kept in a field because this class calls the parent for descriptions
            // (ShowDescription), update notices (UpdatingData, UpdatedData) and its Data object.
            m_oParentPanel = oPanel;

            // Three dropdowns share the data-protection lock enum, and the disable dropdown uses
            // the kill-code lock enum.
            this.LockSpecificationEPCItems = TELRIVIA.MLV5.Common.Design.DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumDataProtectionLock));
            this.LockSpecificationUSERItems = TELRIVIA.MLV5.Common.Design.DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumDataProtectionLock));
            this.LockSpecificationProtectItems = TELRIVIA.MLV5.Common.Design.DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumDataProtectionLock));
            this.LockSpecificationDisableItems = TELRIVIA.MLV5.Common.Design.DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumKillCodeLock));
        }

        #endregion

        /// <summary>
        /// The caller supplies a property name; only "ICChip" triggers a refresh, and every other
        /// name is ignored.
        /// </summary>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // ICChip
            if (sPropertyName == "ICChip")
            {
                ShowUpdateDetailUHF();
            }
        }

        #region Private Method

        /// <summary>
        /// Rebuilds the panel for newly assigned data. The finally block sets m_bDataContextChanged
        /// even on the early return or after an exception, so later edits are reported to the
        /// parent in every case.
        /// </summary>
        private void ShowInitial()
        {
            try
            {
                // Before the control is initialized, the named controls may not exist yet, so
                // nothing is refreshed.
                if (this.IsInitialized == false)
                {
                    return;
                } 

                // Resets the parent's description area before the chip-dependent refresh.
                m_oParentPanel.ShowDescription();

                ShowUpdateDetailUHF();

                ChangePropertyCommunicationBandSettings();

                ShowUserStartBlockWarning();
            }
            catch (Exception ex)
            {
                // Exceptions are passed to HandleException instead of being thrown out of the
                // MyData setter.
                this.HandleException(ex, false);
            }
            finally
            {
                m_bDataContextChanged = true;
            }
        }

        /// <summary>
        /// The handler is removed before it is added, so repeated ShowInitial calls on the same
        /// settings object leave one subscription instead of stacking them. Removing a handler that
        /// is not attached does nothing. This reads m_oParentPanel.Data, not MyData.
        /// </summary>
        private void ChangePropertyCommunicationBandSettings()
        {
            // change event CommunicationBandSettings IC-Chip.
            if (this.m_oParentPanel.Data.CommunicationBandSettings is UHFSettings)
            {
                (this.m_oParentPanel.Data.CommunicationBandSettings as UHFSettings).PropertyChanged -= new PropertyChangedEventHandler(CommunicationBandSettings_PropertyChanged);
                (this.m_oParentPanel.Data.CommunicationBandSettings as UHFSettings).PropertyChanged += new PropertyChangedEventHandler(CommunicationBandSettings_PropertyChanged);
            }
        }

        /// <summary>
        /// The order matters. ShowUpdateUseICTagProtect runs after ShowUpdateLockSpecificationGrp
        /// and overrides grpLockSpecification.IsEnabled with the protect checkbox state for None,
        /// M730 and M750. For example, with M750 and the checkbox unchecked, the group is first
        /// enabled and then disabled.
        /// </summary>
        private void ShowUpdateDetailUHF()
        {
            ShowUpdateStartBlock();
            this.ShowUpdateLockSpecificationGrp();
            this.ShowUpdateUseICTagProtect();
            this.ShowUpdateUseICTagDisablePassword();
        }

        /// <summary>
        /// The button is shown only when printer info exists and Library flags its model; with no
        /// printer info it stays collapsed.
        /// </summary>
        private void ShowUserStartBlockWarning()
        {
            bool bWarn = false;

            // Read from the design manager rather than from MyData, so the result follows the
            // current printer and not the RFID data.
            TELRIVIA.MLV5.Common.Printer.PrinterInfo pi = TELRIVIA.MLV5.MLDesign.Manager.Design.PrinterInfo;

            if (pi != null)
            {
                bWarn = Library.IsUserStartBlockWarningModel(pi);
            }

            this.btnUserStartBlockWarning.Visibility = (bWarn ? Visibility.Visible : Visibility.Collapsed);
        }

        /// <summary>
        /// The start block grid is enabled for None and M750 and disabled for MonzaR6 and M730. For
        /// null data, non-UHF settings or any other chip value, the grid's current state is kept.
        /// </summary>
        private void ShowUpdateStartBlock()
        {
            if (this.MyData == null)
            {
                return;
            }

            // UHF only
            if (this.MyData.CommunicationBandSettings is UHFSettings)
            {
                switch ((this.MyData.CommunicationBandSettings as UHFSettings).ICChip)
                {
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.None:
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.M750:
                        this.grdStartBlock.IsEnabled = true;
                        break;
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.MonzaR6:
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.M730:
                        this.grdStartBlock.IsEnabled = false;
                        break;
                    default:
                        // No change
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the lock group and its EPC and USER controls per chip. For null data, non-UHF
        /// settings or other chip values, the controls are left unchanged.
        /// </summary>
        private void ShowUpdateLockSpecificationGrp()
        {
            if (this.MyData == null)
            {
                return;
            }

            // UHF only
            if (this.MyData.CommunicationBandSettings is UHFSettings)
            {
                switch ((this.MyData.CommunicationBandSettings as UHFSettings).ICChip)
                {
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.None:
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.M750:
                        this.grpLockSpecification.IsEnabled = true;
                        this.drpLockSpecificationEPC.IsEnabled = true;
                        this.lblLockSpecificationEPC.IsEnabled = true;
                        this.drpLockSpecificationUSER.IsEnabled = true;
                        this.lblLockSpecificationUSER.IsEnabled = true;
                        break;
                    // M730 has no USER area, so it allows the EPC lock only; the USER lock
                    // controls are disabled.
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.M730:
                        this.grpLockSpecification.IsEnabled = true;
                        this.drpLockSpecificationEPC.IsEnabled = true;
                        this.lblLockSpecificationEPC.IsEnabled = true;
                        this.drpLockSpecificationUSER.IsEnabled = false;
                        this.lblLockSpecificationUSER.IsEnabled = false;
                        break;
                    // MonzaR6 offers no lock options, so the whole group and its controls are
                    // disabled.
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.MonzaR6:
                        this.grpLockSpecification.IsEnabled = false;
                        this.drpLockSpecificationEPC.IsEnabled = false;
                        this.lblLockSpecificationEPC.IsEnabled = false;
                        this.drpLockSpecificationUSER.IsEnabled = false;
                        this.lblLockSpecificationUSER.IsEnabled = false;
                        break;
                    default:
                        // No change
                        break;
                }
            }
        }

        /// <summary>
        /// Applies the protect checkbox on top of the chip rules. The checkbox itself is re-enabled
        /// on every call. Access password and protect lock need both the checkbox and
        /// uhfSettings.IsEnableAccessPassword. For example, with M730, the box checked and
        /// IsEnableAccessPassword false, the lock group is enabled but both password rows are
        /// disabled.
        /// </summary>
        private void ShowUpdateUseICTagProtect()
        {
            if (this.MyData == null)
            {
                return;
            }

            this.chkICTagProtect.IsEnabled = true;

            bool bIsICTagProtect = false;

            // An indeterminate (null) checkbox state counts as unchecked.
            if (this.chkICTagProtect.IsChecked != null)
            {
                if (this.chkICTagProtect.IsChecked == true)
                {
                    bIsICTagProtect = true;
                }
            }

            // UHF only
            if (this.MyData.CommunicationBandSettings is UHFSettings)
            {
                UHFSettings uhfSettings = this.MyData.CommunicationBandSettings as UHFSettings;

                switch (uhfSettings.ICChip)
                {
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.None:
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.M730:
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.M750:
                        // This overrides the group state set by ShowUpdateLockSpecificationGrp, so
                        // an unchecked box disables the whole lock group for these chips.
                        this.grpLockSpecification.IsEnabled = bIsICTagProtect;

                        if (bIsICTagProtect == true && uhfSettings.IsEnableAccessPassword == true)
                        {
                            this.grdAccessPassword.IsEnabled = true;
                            this.grdLockSpecificationProtect.IsEnabled = true;
                        }
                        else
                        {
                            this.grdAccessPassword.IsEnabled = false;
                            this.grdLockSpecificationProtect.IsEnabled = false;
                        }
                        break;
                    // For MonzaR6 only the password rows are disabled here; the lock group stays
                    // disabled from ShowUpdateLockSpecificationGrp.
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.MonzaR6:
                        this.grdAccessPassword.IsEnabled = false;
                        this.grdLockSpecificationProtect.IsEnabled = false;
                        break;
                    default:
                        // No change
                        break;
                }
            }
        }

        /// <summary>
        /// Decides whether the kill-password option can be used and whether its rows are active.
        /// For non-UHF settings the checkbox's enabled state is left as it was, but the rows below
        /// still follow it.
        /// </summary>
        private void ShowUpdateUseICTagDisablePassword()
        {
            if (this.MyData == null)
            {
                return;
            }

            if (this.MyData.CommunicationBandSettings is UHFSettings)
            {
                EnumICChip enumICChip = (this.MyData.CommunicationBandSettings as UHFSettings).ICChip;

                switch (enumICChip)
                {
                    // Only None can use the disable-with-password option; it is the only chip
                    // the print command adds a kill password for.
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.None:
                        this.chkICTagDisablePassword.IsEnabled = true;
                        break;
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.MonzaR6:
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.M750:
                    case TELRIVIA.MLV5.Common.Design.EnumICChip.M730:
                        this.chkICTagDisablePassword.IsEnabled = false;
                        break;
                    default:
                        // No change
                        break;
                }
            }

            bool bIsCheck = false;

            // A checked box counts only while it is enabled. For every chip except None,
            // the kill password rows stay disabled even if the box is checked.
            if (this.chkICTagDisablePassword.IsEnabled == true)
            {
                if (this.chkICTagDisablePassword.IsChecked != null)
                {
                    if (this.chkICTagDisablePassword.IsChecked == true)
                    {
                        bIsCheck = true;
                    }
                }
            }

            // Both kill-password rows always share one enabled state.
            this.grdKillPassword.IsEnabled = bIsCheck;
            this.grdLockSpecificationDisable.IsEnabled = bIsCheck;
        }

        /// <summary>
        /// Forwards an edit to the parent only when the control is loaded and ShowInitial has
        /// finished for the current DataContext. Otherwise the parent gets UpdatingData without a
        /// matching UpdatedData.
        /// </summary>
        private void SetBasicUpdated()
        {
            if (this.IsLoaded == true)
            {
                if (m_bDataContextChanged == true)
                {
                    m_oParentPanel.UpdatedData();
                }
            }
        }

        #endregion

        #region Event

        #region Control Event

        /// <summary>
        /// Runs on every DataContext change, including the null assignment in the MyData setter,
        /// and blocks update reports until ShowInitial sets the flag again.
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            m_bDataContextChanged = false;
        }

        /// <summary>
        /// One handler serves all editors. When focus arrives, the sender picks the description
        /// resource keys, and a sender with no match leaves the description unchanged. When focus
        /// leaves, the parent shows its own default description.
        /// </summary>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
            {
                // These key pairs match the values in Const.Description.
                if (sender.Equals(this.spnUserStartBlock))
                {
                    this.ShowDescription("UserStartBlock.DescriptionTitle", "UserStartBlock.DescriptionContent");
                }
                else if (sender.Equals(this.chkICTagProtect))
                {
                    this.ShowDescription("ICTagProtect.DescriptionTitle", "ICTagProtect.DescriptionContent");
                }
                else if (sender.Equals(this.drpLockSpecificationEPC))
                {
                    this.ShowDescription("LockSpecificationEPC.DescriptionTitle", "LockSpecificationEPC.DescriptionContent");
                }
                else if (sender.Equals(this.drpLockSpecificationUSER))
                {
                    this.ShowDescription("LockSpecificationUSER.DescriptionTitle", "LockSpecificationUSER.DescriptionContent");
                }
                else if (sender.Equals(this.txtAccessPassword))
                {
                    this.ShowDescription("AccessPassword.DescriptionTitle", "AccessPassword.DescriptionContent");
                }
                else if (sender.Equals(this.drpDataProtectionLock))
                {
                    this.ShowDescription("LockSpecificationProtect.DescriptionTitle", "LockSpecificationProtect.DescriptionContent");
                }
                else if (sender.Equals(this.chkICTagDisablePassword))
                {
                    this.ShowDescription("ICTagDisablePassword.DescriptionTitle", "ICTagDisablePassword.DescriptionContent");
                }
                else if (sender.Equals(this.txtKillPassword))
                {
                    this.ShowDescription("KillPassword.DescriptionTitle", "KillPassword.DescriptionContent");
                }
                else if (sender.Equals(this.drpLockSpecificationDisable))
                {
                    this.ShowDescription("LockSpecificationDisable.DescriptionTitle", "LockSpecificationDisable.DescriptionContent");
                }
                else if (sender.Equals(this.chkDisablePaperTransport))
                {
                    this.ShowDescription("DisablePaperTransport.DescriptionTitle", "DisablePaperTransport.DescriptionContent");
                }
            }
            else
            {
                m_oParentPanel.ShowDescription();
            }
        }

        // chkICTagProtect
        private void chkICTagProtect_Checked(object sender, RoutedEventArgs e)
        {
            // The rows are recomputed per chip instead of all being enabled. This keeps chip
            // limits, such as no USER lock on M730.
            ShowUpdateLockSpecificationGrp();
            ShowUpdateUseICTagProtect();
        }

        /// <summary>
        /// Disables every protect-related control at once, without checking the chip; re-checking
        /// goes through the chip-aware methods instead.
        /// </summary>
        private void chkICTagProtect_Unchecked(object sender, RoutedEventArgs e)
        {
            this.grpLockSpecification.IsEnabled = false;
            this.drpLockSpecificationEPC.IsEnabled = false;
            this.lblLockSpecificationEPC.IsEnabled = false;
            this.drpLockSpecificationUSER.IsEnabled = false;
            this.lblLockSpecificationUSER.IsEnabled = false;
            this.grdAccessPassword.IsEnabled = false;
            this.grdLockSpecificationProtect.IsEnabled = false;
        }

        // chkICTagDisablePassword
        private void chkICTagDisablePassword_Checked(object sender, RoutedEventArgs e)
        {
            // Enables both kill-password rows directly, with no chip check; the chip-aware rule is
            // in ShowUpdateUseICTagDisablePassword.
            this.grdKillPassword.IsEnabled = true;
            this.grdLockSpecificationDisable.IsEnabled = true;
        }

        private void chkICTagDisablePassword_Unchecked(object sender, RoutedEventArgs e)
        {
            this.grdKillPassword.IsEnabled = false;
            this.grdLockSpecificationDisable.IsEnabled = false;
        }

        #endregion

        #region Custom Control Event

        #region spnUserStartBlock

        /// <summary>
        /// Each editor raises Updating and then Updated. Updating always reaches the parent, while
        /// Updated is filtered by SetBasicUpdated.
        /// </summary>
        private void spnUserStartBlock_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }

        private void spnUserStartBlock_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #region btnUserStartBlockWarning

        /// <summary>
        /// Re-reads the printer info at click time instead of using the state from when the button
        /// was shown. It returns quietly if there is none or the model no longer qualifies.
        /// </summary>
        private void btnUserStartBlockWarning_Click(object sender, RoutedEventArgs e)
        {
            TELRIVIA.MLV5.Common.Printer.PrinterInfo pi = TELRIVIA.MLV5.MLDesign.Manager.Design.PrinterInfo;

            if (pi == null)
            {
                return;
            }

            if (Library.IsUserStartBlockWarningModel(pi) == true)
            {
                // The model name gets a " Plus" suffix, so a model "ABC" is shown as "ABC Plus" in
                // the message. The label's text is passed as the other format argument.
                string sModel = pi.Device.Model + " Plus";

                MessageBoxBase.ShowWarnningLevelMessage(this.GetString("UserStartBlockWarning.Text", 
                                                                       this.lblUserStartBlock.Content.ToString(),
                                                                       sModel));
            }
        }

        #endregion

        #region chkICTagProtect

        private void chkICTagProtect_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }

        private void chkICTagProtect_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #region drpLockSpecificationEPC

        private void drpLockSpecificationEPC_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }

        /// <summary>
        /// Changing the EPC lock re-runs the protect refresh before the update is reported, so the
        /// password rows match the current checkbox and access-password setting.
        /// </summary>
        private void drpLockSpecificationEPC_Updated(object sender, EventArgs e)
        {
            ShowUpdateUseICTagProtect();
            SetBasicUpdated();
        }

        #endregion

        #region drpLockSpecificationUSER

        private void drpLockSpecificationUSER_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }

        /// <summary>
        /// Handled the same way as the EPC lock dropdown.
        /// </summary>
        private void drpLockSpecificationUSER_Updated(object sender, EventArgs e)
        {
            ShowUpdateUseICTagProtect();
            SetBasicUpdated();
        }

        #endregion

        #region txtAccessPassword

        /// <summary>
        /// Checks the access password only for UHF settings and only while keyboard focus is inside
        /// this control. Otherwise the event arguments are left untouched and the editor keeps its
        /// own validity.
        /// </summary>
        private void txtAccessPassword_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Passed to ValidateRFIDPasssword as the length limit, along with the localized
            // tooltip text.
            const int PASSWORD_MAX_LENGTH = 8;

            if (this.MyData == null)
            {
                return;
            }

            if (!(this.MyData.CommunicationBandSettings is UHFSettings))
            {
                return;
            }

            if (this.IsKeyboardFocusWithin == true)
            {
                try
                {
                    string message;

                    if (this.MyData.CommunicationBandSettings is UHFSettings)
                    {
                        if (LibUI.ValidateRFIDPasssword(e.Value, PASSWORD_MAX_LENGTH, this.GetString("AccessPassword.ValidateToolTip"), out message)
                          != EnumValidateResult.OK)
                        {
                            // A failed check marks the value invalid and shows the validator's
                            // message as a warning-level error.
                            e.IsValid = false;
                            e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                            return;
                        }
                    }

                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    // If validation throws, the exception is handled and e.IsValid keeps whatever
                    // value it had.
                    this.HandleException(ex, false);
                }
            }
        }

        private void txtAccessPassword_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }

        private void txtAccessPassword_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #region drpDataProtectionLock

        private void drpDataProtectionLock_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }

        private void drpDataProtectionLock_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #region txtKillPassword

        /// <summary>
        /// Follows the same rules as the access password check, including the length limit of 8,
        /// but with the kill-password tooltip key.
        /// </summary>
        private void txtKillPassword_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            const int PASSWORD_MAX_LENGTH = 8;

            if (this.MyData == null)
            {
                return;
            }

            if (!(this.MyData.CommunicationBandSettings is UHFSettings))
            {
                return;
            }

            if (this.IsKeyboardFocusWithin == true)
            {
                try
                {
                    string message;

                    if (this.MyData.CommunicationBandSettings is UHFSettings)
                    {
                        if (LibUI.ValidateRFIDPasssword(e.Value, PASSWORD_MAX_LENGTH, this.GetString("KillPassword.ValidateToolTip"), out message)
                          != EnumValidateResult.OK)
                        {
                            e.IsValid = false;
                            e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                            return;
                        }
                    }

                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    this.HandleException(ex, false);
                }
            }
        }

        private void txtKillPassword_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }

        private void txtKillPassword_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #region drpLockSpecificationDisable

        private void drpLockSpecificationDisable_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }

        private void drpLockSpecificationDisable_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #endregion

        #region CommunicationBandSettings

        /// <summary>
        /// Attached in ChangePropertyCommunicationBandSettings, so ICChip changes made outside this
        /// panel also refresh the chip-dependent controls; other property names are ignored.
        /// </summary>
        private void CommunicationBandSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // ICChip
            if (e.PropertyName == "ICChip")
            {
                ShowUpdateDetailUHF();
            }
        }
        #endregion

        #endregion

        #region Private Variables
        /// <summary>
        /// The same panel passed to the base constructor; every parent call in this class goes
        /// through it.
        /// </summary>
        private Panel m_oParentPanel;
        /// <summary>
        /// False from a DataContext change until ShowInitial ends, and gates SetBasicUpdated.
        /// </summary>
        private bool m_bDataContextChanged;

        /// <summary>
        /// Holds resource key names: a Title and Content pair for each editor's description, plus
        /// validation tooltip keys. The values equal the literal strings used in the focus and
        /// validation handlers.
        /// </summary>
        private class Const
        {
            public struct Description
            {
                public struct AccessPassword
                {
                    public const string Title = "AccessPassword.DescriptionTitle";
                    public const string Content = "AccessPassword.DescriptionContent";
                }

                public struct DisablePaperTransport
                {
                    public const string Title = "DisablePaperTransport.DescriptionTitle";
                    public const string Content = "DisablePaperTransport.DescriptionContent";
                }

                public struct ICTagDisablePassword
                {
                    public const string Title = "ICTagDisablePassword.DescriptionTitle";
                    public const string Content = "ICTagDisablePassword.DescriptionContent";
                }

                public struct ICTagProtect
                {
                    public const string Title = "ICTagProtect.DescriptionTitle";
                    public const string Content = "ICTagProtect.DescriptionContent";
                }

                public struct KillPassword
                {
                    public const string Title = "KillPassword.DescriptionTitle";
                    public const string Content = "KillPassword.DescriptionContent";
                }

                public struct LockSpecificationDisable
                {
                    public const string Title = "LockSpecificationDisable.DescriptionTitle";
                    public const string Content = "LockSpecificationDisable.DescriptionContent";
                }

                public struct LockSpecificationEPC
                {
                    public const string Title = "LockSpecificationEPC.DescriptionTitle";
                    public const string Content = "LockSpecificationEPC.DescriptionContent";
                }

                public struct LockSpecificationProtect
                {
                    public const string Title = "LockSpecificationProtect.DescriptionTitle";
                    public const string Content = "LockSpecificationProtect.DescriptionContent";
                }

                public struct LockSpecificationUSER
                {
                    public const string Title = "LockSpecificationUSER.DescriptionTitle";
                    public const string Content = "LockSpecificationUSER.DescriptionContent";
                }

                public struct UserStartBlock
                {
                    public const string Title = "UserStartBlock.DescriptionTitle";
                    public const string Content = "UserStartBlock.DescriptionContent";
                }
            }

            /// <summary>
            /// One tooltip key per editor; the password handlers pass the AccessPassword and
            /// KillPassword values as literals.
            /// </summary>
            public struct ValidateToolTip
            {
                public const string UserStartBlock = "UserStartBlock.ValidateToolTip";
                public const string ICTagProtect = "ICTagProtect.ValidateToolTip";
                public const string LockSpecificationEPC = "LockSpecificationEPC.ValidateToolTip";
                public const string LockSpecificationUSER = "LockSpecificationUSER.ValidateToolTip";
                public const string AccessPassword = "AccessPassword.ValidateToolTip";
                public const string LockSpecificationProtect = "LockSpecificationProtect.ValidateToolTip";
                public const string ICTagDisablePassword = "ICTagDisablePassword.ValidateToolTip";
                public const string KillPassword = "KillPassword.ValidateToolTip";
                public const string LockSpecificationDisable = "LockSpecificationDisable.ValidateToolTip";
                public const string DisablePaperTransport = "DisablePaperTransport.ValidateToolTip";
            }
        }
        #endregion
    }
}
