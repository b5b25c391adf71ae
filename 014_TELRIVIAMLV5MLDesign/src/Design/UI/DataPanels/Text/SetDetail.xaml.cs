/*
 * Detail page for a text object's check-digit and tag options. The combo box item lists are
 * exposed as dependency properties so the markup can bind to them. Assigning data resets the
 * description and refreshes two things: whether the tags checkbox is enabled, and the check-digit
 * controls. Every user edit is bracketed by the parent panel's UpdatingData and UpdatedData calls.
 * UpdatedData is held back until ShowInitial has run for the current DataContext. The automatic
 * check-digit settings dialog is opened through Manager.Design and takes part in undo. Keyboard
 * focus on each control shows its description.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Utils;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Text
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public partial class SetDetail : PanelContentBase
    {
        /// <summary>
        /// The default is null. The constructor fills CheckDigitTypeItems, and ShowUpdateCdAuto
        /// replaces the start and stop lists for each check-digit type.
        /// </summary>
        public static readonly DependencyProperty CheckDigitTypeItemsProperty = DependencyProperty.Register("CheckDigitTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetDetail), new PropertyMetadata(null));

        public static readonly DependencyProperty StartCharItemsProperty = DependencyProperty.Register("StartCharItems", typeof(List<ComboBoxEditItem>), typeof(SetDetail), new PropertyMetadata(null));

        public static readonly DependencyProperty StopCharItemsProperty = DependencyProperty.Register("StopCharItems", typeof(List<ComboBoxEditItem>), typeof(SetDetail), new PropertyMetadata(null));

        private Panel m_oParentPanel;

        /// <summary>
        /// Set to false when the DataContext changes and back to true at the end of ShowInitial.
        /// While it is false, SetBasicUpdated does not notify the parent, so changes raised during
        /// binding of new data are not reported as edits.
        /// </summary>
        private bool m_bDataContextChanged;

        public SetDetail(Panel oPanel)
            : base(oPanel)
        {
            InitializeComponent();
            m_oParentPanel = oPanel;
            // Built once from the enum; the same list serves every data object.
            CheckDigitTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumCheckDigitType));
        }

        public List<ComboBoxEditItem> CheckDigitTypeItems
        {
            get
            {
                return (List<ComboBoxEditItem>)GetValue(CheckDigitTypeItemsProperty);
            }
            // Private setters: only this class replaces the item lists.
            private set
            {
                SetValue(CheckDigitTypeItemsProperty, value);
            }
        }

        public List<ComboBoxEditItem> StartCharItems
        {
            get
            {
                return GetValue(StartCharItemsProperty) as List<ComboBoxEditItem>;
            }
            private set
            {
                SetValue(StartCharItemsProperty, value);
            }
        }

        public List<ComboBoxEditItem> StopCharItems
        {
            get
            {
                return GetValue(StopCharItemsProperty) as List<ComboBoxEditItem>;
            }
            private set
            {
                SetValue(StopCharItemsProperty, value);
            }
        }

        public TELRIVIA.MLV5.Common.Design.Data.Text MyData
        {
            get
            {
                return base.DataContext as TELRIVIA.MLV5.Common.Design.Data.Text;
            }
            set
            {
                // Clearing first turns the assignment into a change even when the same object is
                // set again, so DataContext change handling and bindings run each time.
                base.DataContext = null;
                base.DataContext = value;
                ShowInitial();
            }
        }

        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // FontType refreshes only the tags checkbox and CheckDigitType only the check-digit
            // controls; other names do nothing.
            if (sPropertyName == "FontType")
            {
                ShowUpdateUseDataAsTags();
                return;
            }
            if (sPropertyName != "CheckDigitType")
            {
                return;
            }
            ShowUpdateCdAuto();
        }

        private void ShowInitial()
        {
            // The finally block sets the flag even when the control is not initialized or a
            // refresh throws, so later edits still reach the parent.
            try
            {
                if (base.IsInitialized)
                {
                    try
                    {
                        m_oParentPanel.ShowDescription();
                        ShowUpdateUseDataAsTags();
                        ShowUpdateCdAuto();
                    }
                    catch (Exception ex)
                    {
                        // Refresh errors are passed to HandleException with false and do not stop
                        // the flag from being set.
                        HandleException(ex, false);
                    }
                }
            }
            finally
            {
                m_bDataContextChanged = true;
            }
        }

        private void ShowUpdateUseDataAsTags()
        {
            if (MyData == null)
            {
                return;
            }
            // The tags option is usable only for the Text font type.
            chkIsUseDataAsTags.IsEnabled = (MyData.FontType == EnumFontType.Text);
        }

        private void ShowUpdateCdAuto()
        {
            if (MyData == null)
            {
                return;
            }
            EnumCheckDigitType checkDigitType = MyData.CheckDigitType;
            
            // The automatic settings button works only when a check-digit type is chosen.
            if (checkDigitType == EnumCheckDigitType.None)
            {
                btnCdAutomaticSettings.IsEnabled = false;
            }
            else
            {
                btnCdAutomaticSettings.IsEnabled = true;
            }

            // Item lists, visibility and selection for both combos change between BeginInit and
            // EndInit.
            cmbStartChar.BeginInit();
            cmbStopChar.BeginInit();
            switch (checkDigitType)
            {
                // All Codabar/NW7 variants share the NW7 start and stop lists, with A as the
                // default.
                case EnumCheckDigitType.CODABAR_NW7_MOD16:
                case EnumCheckDigitType.CODABAR_NW7_7DR:
                case EnumCheckDigitType.CODABAR_NW7_7DSR:
                case EnumCheckDigitType.CODABAR_NW7_9DR:
                case EnumCheckDigitType.CODABAR_NW7_9DSR:
                    lblStartChar.Visibility = Visibility.Visible;
                    cmbStartChar.Visibility = Visibility.Visible;
                    lblStopChar.Visibility = Visibility.Visible;
                    cmbStopChar.Visibility = Visibility.Visible;
                    StartCharItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumStartCharForNW7));
                    // Defaults are written only when keyboard focus is inside this page, meaning
                    // the user changed the type here. Loading saved data, which has no focus,
                    // keeps the stored characters. For example, picking CODE39_MOD43 in the page
                    // sets both characters to Aster.
                    if (base.IsKeyboardFocusWithin)
                    {
                        MyData.DisplayStartChar = EnumStartCharForNW7.A;
                    }
                    StopCharItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumStopCharForNW7));
                    if (base.IsKeyboardFocusWithin)
                    {
                        MyData.DisplayStopChar = EnumStopCharForNW7.A;
                    }
                    break;
                case EnumCheckDigitType.CODE39_MOD43:
                    lblStartChar.Visibility = Visibility.Visible;
                    cmbStartChar.Visibility = Visibility.Visible;
                    lblStopChar.Visibility = Visibility.Visible;
                    cmbStopChar.Visibility = Visibility.Visible;
                    StartCharItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumStartCharForCode39));
                    if (base.IsKeyboardFocusWithin)
                    {
                        MyData.DisplayStartChar = EnumStartCharForCode39.Aster;
                    }
                    StopCharItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumStopCharForCode39));
                    if (base.IsKeyboardFocusWithin)
                    {
                        MyData.DisplayStopChar = EnumStopCharForCode39.Aster;
                    }
                    break;
                // Any other type hides the start and stop controls and, when the change comes from
                // this page, clears both characters.
                default:
                    lblStartChar.Visibility = Visibility.Hidden;
                    cmbStartChar.Visibility = Visibility.Hidden;
                    lblStopChar.Visibility = Visibility.Hidden;
                    cmbStopChar.Visibility = Visibility.Hidden;
                    if (base.IsKeyboardFocusWithin)
                    {
                        MyData.DisplayStartChar = null;
                        MyData.DisplayStopChar = null;
                    }
                    break;
            }
            // A visible combo with no stored character shows no selection.
            if (cmbStartChar.Visibility == Visibility.Visible && MyData.DisplayStartChar == null)
            {
                cmbStartChar.SelectedIndex = -1;
            }
            if (cmbStopChar.Visibility == Visibility.Visible && MyData.DisplayStopChar == null)
            {
                cmbStopChar.SelectedIndex = -1;
            }
            cmbStartChar.EndInit();
            cmbStopChar.EndInit();
        }

        /// <summary>
        /// Tells the parent only once the control is loaded and ShowInitial has finished for the
        /// current DataContext.
        /// </summary>
        private void SetBasicUpdated()
        {
            if (base.IsLoaded && m_bDataContextChanged)
            {
                m_oParentPanel.UpdatedData();
            }
        }

        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Blocks UpdatedData notifications until ShowInitial runs again.
            m_bDataContextChanged = false;
        }

        /// <summary>
        /// Calls the parent before the checkbox value changes; the returned undo info is not kept
        /// here.
        /// </summary>
        private void chkIsUseDataAsTags_Updating(object sender, EventArgs e)
        {
            if (base.IsLoaded)
            {
                m_oParentPanel.UpdatingData();
            }
        }

        private void chkIsUseDataAsTags_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        private void btnCdAutomaticSettings_Click(object sender, RoutedEventArgs e)
        {
            // The undo state is captured before the dialog opens and registered only when the
            // dialog returns OK, so Cancel leaves no undo entry.
            Design.Manager.DesignUndoBufferInfo _registResult = Manager.Design.RegistSelectedObjectUndoReady();
            TELRIVIA.MLV5.Common.Design.Data.CdAutomaticSettings cdAutomaticSettings = MyData.CdAutomaticSettings;
            // The dialog receives the current check-digit type. On OK, both the possibly changed
            // type and the edited settings are written back to the data.
            cdAutomaticSettings.CheckDigitType = MyData.CheckDigitType;
            if (Manager.Design.SetCdParam(this, ref cdAutomaticSettings) == EnumResult.OK)
            {
                MyData.CheckDigitType = cdAutomaticSettings.CheckDigitType;
                MyData.CdAutomaticSettings = cdAutomaticSettings;
                _registResult.Regist();
            }
        }

        private void drpCdAutomaticSettings_Updating(object sender, EventArgs e)
        {
            // As with the checkbox, the parent is told of the edit before the dropdown value
            // changes.
            if (base.IsLoaded)
            {
                m_oParentPanel.UpdatingData();
            }
        }

        private void drpCdAutomaticSettings_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        private void cmbStartChar_Updating(object sender, EventArgs e)
        {
            // Same bracketing for the start character combo.
            if (base.IsLoaded)
            {
                m_oParentPanel.UpdatingData();
            }
        }

        private void cmbStartChar_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        private void cmbStopChar_Updating(object sender, EventArgs e)
        {
            // Same bracketing for the stop character combo.
            if (base.IsLoaded)
            {
                m_oParentPanel.UpdatingData();
            }
        }

        private void cmbStopChar_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Gaining focus picks the description by sender; any other sender shows nothing.
            // Losing focus clears the description through the parent.
            if ((bool)e.NewValue)
            {
                if (sender == chkIsUseDataAsTags)
                {
                    base.ShowDescription("IsUseDataAsTags.DescriptionTitle", "IsUseDataAsTags.DescriptionContent");
                    return;
                }
                if (sender == drpCdAutomaticSettings)
                {
                    base.ShowDescription("CdAutomaticSettings.DescriptionTitle", "CdAutomaticSettings.DescriptionContent");
                    return;
                }
                if (sender == btnCdAutomaticSettings)
                {
                    base.ShowDescription("CdAutomaticSettingsBtn.DescriptionTitle", "CdAutomaticSettingsBtn.DescriptionContent");
                    return;
                }
                if (sender == cmbStartChar)
                {
                    base.ShowDescription("StartChar.DescriptionTitle", "StartChar.DescriptionContent");
                    return;
                }
                if (sender == cmbStopChar)
                {
                    base.ShowDescription("StopChar.DescriptionTitle", "StopChar.DescriptionContent");
                    return;
                }
            }
            else
            {
                m_oParentPanel.ShowDescription();
            }
        }

        /// <summary>
        /// Resource key names, matching the literals used for descriptions, plus validation tooltip
        /// keys for the start and stop characters.
        /// </summary>
        private class Const
        {
            internal struct Description
            {
                internal struct CdAutomaticSettings
                {
                    internal const string Title = "CdAutomaticSettings.DescriptionTitle";

                    internal const string Content = "CdAutomaticSettings.DescriptionContent";
                }

                internal struct CdAutomaticSettingsBtn
                {
                    internal const string Title = "CdAutomaticSettingsBtn.DescriptionTitle";

                    internal const string Content = "CdAutomaticSettingsBtn.DescriptionContent";
                }

                internal struct IsUseDataAsTags
                {
                    internal const string Title = "IsUseDataAsTags.DescriptionTitle";

                    internal const string Content = "IsUseDataAsTags.DescriptionContent";
                }

                internal struct StartChar
                {
                    internal const string Title = "StartChar.DescriptionTitle";

                    internal const string Content = "StartChar.DescriptionContent";
                }

                internal struct StopChar
                {
                    internal const string Title = "StopChar.DescriptionTitle";

                    internal const string Content = "StopChar.DescriptionContent";
                }
            }

            internal struct ValidateToolTip
            {
                internal const string StartChar = "StartChar.ValidateToolTip";

                internal const string StopChar = "StopChar.ValidateToolTip";
            }
        }
    }
}
