/*
 * Code-behind for a WPF user control that edits a variable's date/time settings, read through a
 * DataContext of type DateTimeSettings. While m_bInitialLoad is false, the Loaded handler fills
 * the bound variable-type and referenced-variable properties and, in basic mode, fixes the date
 * source and character width and hides those choices. On every load it enables or disables the
 * variable-source controls by ML file version. Edits are wrapped in DialogUndoRedoManager
 * Backup/Commit pairs, and changes that affect length call SetEditVariableLength. The passage-date
 * popup shares a flag with its OK handler so a rejected entry survives reopening the popup.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.InputSetting.UI.Dialog;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// Interaction logic for SetDateTimePage.xaml
    /// </summary>
    public partial class SetDateTimePage : LingualUserControl
    {
        #region Fields

        #region Const

        /// <summary>
        /// Resource keys for the warnings shown by ShowMessageBox; each key is passed to GetString
        /// to get the displayed text.
        /// </summary>
        private class Const
        {
            #region ResourceKeys

            public struct ResourceKeys
            {
                #region MessageBoxText

                public struct MessageBoxText
                {
                    public const string W_FormatEmpty = "MessageBoxText.W_FormatEmpty";
                    public const string W_FormatCount = "MessageBoxText.W_FormatCount";
                    public const string W_FormatInvalid = "MessageBoxText.W_FormatInvalid";
                    public const string W_ReferencedVariableEmpty = "MessageBoxText.W_ReferencedVariableEmpty";
                    public const string W_ReferencedVariableNotExist = "MessageBoxText.W_ReferencedVariableNotExist";
                    public const string W_ReferencedVariableInvalid = "MessageBoxText.W_ReferencedVariableInvalid";
                }

                #endregion
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Set to true in the finally block of UserControl_Loaded, so the one-time setup runs only
        /// while this is false, and a first load that throws is not retried.
        /// </summary>
        public bool m_bInitialLoad = false;
        /// <summary>
        /// Set when the popup's OK fails validation, so the next PopupOpening keeps the rejected
        /// entry instead of rebuilding it from MyData; it is cleared again on each opening.
        /// </summary>
        bool m_bPassageDateInValid = false;

        #endregion

        #region Static Dependency Properties

        /// <summary>
        /// These dependency properties have private setters, so only this control assigns them;
        /// SetVariableType and ReferencedVariableItems are filled in UserControl_Loaded.
        /// </summary>
        public static readonly DependencyProperty SetVariableTypeProperty = DependencyProperty.Register("SetVariableType", typeof(EnumSetVariableType), typeof(SetDateTimePage), new PropertyMetadata(default(EnumSetVariableType)));
        public static readonly DependencyProperty ReferencedVariableItemsProperty = DependencyProperty.Register("ReferencedVariableItems", typeof(List<ComboBoxEditItem>), typeof(SetDateTimePage), new PropertyMetadata(null));
        public static readonly DependencyProperty EditVariableNumberProperty = DependencyProperty.Register("EditVariableNumber", typeof(VariableNumber), typeof(SetDateTimePage), new PropertyMetadata(null));
        public static readonly DependencyProperty EditDataPassTimeSettingsProperty = DependencyProperty.Register("EditDataPassTimeSettings", typeof(PassTimeSettings), typeof(SetDateTimePage), new PropertyMetadata(null));

        #endregion

        #region Constructors

        public SetDateTimePage()
        {
            InitializeComponent();
        }

        #endregion

        #region Dependency Properties

        public EnumSetVariableType SetVariableType
        {
            get { return (EnumSetVariableType)GetValue(SetVariableTypeProperty); }
            private set { SetValue(SetVariableTypeProperty, value); }
        }

        public List<ComboBoxEditItem> ReferencedVariableItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(ReferencedVariableItemsProperty); }
            private set { SetValue(ReferencedVariableItemsProperty, value); }
        }

        public VariableNumber EditVariableNumber
        {
            get { return (VariableNumber)GetValue(EditVariableNumberProperty); }
            private set { SetValue(EditVariableNumberProperty, value); }
        }

        public PassTimeSettings EditDataPassTimeSettings
        {
            get { return (PassTimeSettings)GetValue(EditDataPassTimeSettingsProperty); }
            private set { SetValue(EditDataPassTimeSettingsProperty, value); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null whenever DataContext is not a DateTimeSettings; betFormat_Click and
        /// popPassageDate_PopupOpening return early in that case.
        /// </summary>
        private DateTimeSettings MyData => DataContext as DateTimeSettings;

        #endregion

        #region Methods

        /// <summary>
        /// Builds combo items for the variables that GetDateTimeReferencedVariable returns for the
        /// variable being edited. Tag holds a clone of each variable number and Content holds its
        /// name.
        /// </summary>
        private List<ComboBoxEditItem> GetDayTimeVariableItems()
        {
            List<ComboBoxEditItem> items = new List<ComboBoxEditItem>();

            try
            {
                VariableNumber editVariableNumber = Manager.Variable.GetVariableNumber(this);

                foreach (VariableItem v in Manager.Variable.GetDateTimeReferencedVariable(editVariableNumber))
                {
                    items.Add(
                        new ComboBoxEditItem()
                        {
                            Tag = v.Number.Clone(),
                            Content = v.Name
                        });
                }
            }
            catch (Exception ex)
            {
                // Cleared so that items added before the failure are not returned; the caller then
                // gets an empty list and the exception goes to HandleException without rethrowing.
                items.Clear();

                HandleException(ex, false);
            }

            return items;
        }
        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure, after a warning and
        /// moving focus to the related control. Returns true when a check failed and false when all
        /// pass.
        /// </summary>
        public bool ShowMessageBox()
        {
            // A true result from the format editor's own check ends validation here, before any of
            // the data checks below.
            if (betFormat.ShowMessageBox())
            {
                return true;
            }

            if (string.IsNullOrEmpty(MyData.DateTimeFormatSettings.Format))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FormatEmpty), MessageBoxButton.OK, null, "#AppName#");
                betFormat.Focus();
                return true;
            }

            // A format can be non-empty and still have a FormCount of zero, which gets its own
            // warning.
            if (MyData.DateTimeFormatSettings.FormCount == 0)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FormatCount), MessageBoxButton.OK, null, "#AppName#");
                betFormat.Focus();
                return true;
            }

            if (MyData.DateTimeFormatSettings.IsValid == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FormatInvalid), MessageBoxButton.OK, null, "#AppName#");
                betFormat.Focus();
                return true;
            }

            // The referenced-variable checks apply only when the date source is Variable, and they
            // run from weakest to strongest: missing or invalid number, then no such variable,
            // then a variable not accepted as a date/time source.
            if (MyData.DateTimeType == EnumDateTimeType.Variable)
            {
                if (MyData.ReferencedVariable == null || MyData.ReferencedVariable.IsValid == false)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ReferencedVariableEmpty), MessageBoxButton.OK, null, "#AppName#");
                    cmbVariavle.Focus();
                    return true;
                }

                // GetVariable supplies vi through its out parameter, and the next check depends on
                // it.
                if (!Manager.Variable.GetVariable(MyData.ReferencedVariable, out VariableItem vi))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ReferencedVariableNotExist), MessageBoxButton.OK, null, "#AppName#");
                    cmbVariavle.Focus();
                    return true;
                }

                if (!Manager.Variable.ValidateDateTimeReferencedVariable(vi))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ReferencedVariableInvalid), MessageBoxButton.OK, null, "#AppName#");
                    cmbVariavle.Focus();
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Event Handlers

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_bInitialLoad == false)
                {
                    // Basic mode pins the date source to Base and the character width to
                    // SingleByte and hides their choices, so the user cannot pick anything else.
                    if (Manager.App.IsBasicMode)
                    {
                        MyData.DateTimeType = EnumDateTimeType.Base;
                        MyData.CharType = EnumCharType.SingleByte;

                        lblDateType.Visibility = Visibility.Collapsed;
                        grdDateType.Visibility = Visibility.Collapsed;
                        lblCharType.Visibility = Visibility.Collapsed;
                        grdCharType.Visibility = Visibility.Collapsed;
                    }

                    SetVariableType = Manager.Variable.GetSetVariableType(this);
                    ReferencedVariableItems = GetDayTimeVariableItems();
                }

                // Unlike the block above, this runs on every Loaded event. With file version 7 of
                // the MLV6 format or later, the variable radio button is enabled. Otherwise the
                // radio button and the variable combo are both disabled.
                if (Manager.File.IsMLFileVersionAtLeast(7, Common.App.EnumMLFileFormat.MLV6))
                {
                    Manager.App.SetUIComponentEnabled(rdoVariable, 7, Common.App.EnumMLFileFormat.MLV6, true);
                }
                else
                {
                    Manager.App.SetUIComponentEnabled(rdoVariable, 7, Common.App.EnumMLFileFormat.MLV6, false);
                    Manager.App.SetUIComponentEnabled(cmbVariavle, 7, Common.App.EnumMLFileFormat.MLV6, false);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                // In finally, so the flag is set even when an exception was handled above.
                m_bInitialLoad = true;
            }
        }

        /// <summary>
        /// Opens the format dialog on a clone of the current format settings, so Cancel leaves
        /// MyData unchanged.
        /// </summary>
        private void betFormat_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MyData == null) return;

                SetDateFormat dlg = new SetDateFormat()
                {
                    Owner = Window.GetWindow(this),
                    DateTimeFormatType = EnumDateTimeFormatType.VariableNoInput,
                    DataContext = MyData.DateTimeFormatSettings.Clone()
                };

                // The dialog's string output is discarded; only an OK result applies the edited
                // clone.
                if (dlg.ShowDialog(out string _) == EnumResult.OK)
                {
                    // Backup comes before the assignment so the undo step restores the previous
                    // format. The length recalculation falls inside the same Backup/Commit pair.
                    DialogUndoRedoManager.Backup(this);

                    MyData.DateTimeFormatSettings = dlg.DataContext as DateTimeFormatSettings;

                    // The variable length depends on the format, so it is recalculated after the
                    // new format is applied.
                    Manager.Variable.SetEditVariableLength(this);

                    DialogUndoRedoManager.Commit(this);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// Shared handler for controls that start an edit. It pairs with Updated, which commits the
        /// step.
        /// </summary>
        private void Updating(object sender, EventArgs e)
        {
            DialogUndoRedoManager.Backup(this);
        }

        private void Updated(object sender, EventArgs e)
        {
            // Only the format editor and the half-width and multi-byte radio buttons affect
            // length, so only they trigger the recalculation. Every sender still commits the step.
            if (this.betFormat.Equals(sender) || this.rdoHalf.Equals(sender) || this.rdoMulti.Equals(sender))
            {
                Manager.Variable.SetEditVariableLength(this);
            }

            DialogUndoRedoManager.Commit(this);
        }

        /// <summary>
        /// Prepares the popup's content before it opens, and cancels the opening when there is no
        /// data.
        /// </summary>
        private void popPassageDate_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            try
            {
                if (MyData == null)
                {
                    e.Cancel = true;
                    e.Handled = true;

                    return;
                }

                // Normally the popup gets a fresh clone of PassTimeSettings with
                // InitCanDataTime(true) applied. After a failed OK, the previous content stays so
                // the user can correct it.
                if (!m_bPassageDateInValid)
                {
                    PassTimeSettings data = MyData.PassTimeSettings.Clone() as PassTimeSettings;
                    data.InitCanDataTime(true);
                    popPassageDate.PopupContentData = data;
                }

                // Cleared on every opening, so the rejected content is kept for one reopen only.
                m_bPassageDateInValid = false;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// Applies the popup's PassTimeSettings when the popup reports no error, and reopens the
        /// popup when it does.
        /// </summary>
        private void popPassageDate_OnOK(object sender, EventArgs e)
        {
            try
            {
                // A non-empty PopupContentError means the popup content did not validate.
                if (!string.IsNullOrEmpty(popPassageDate.PopupContentError))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(popPassageDate.PopupContentError, MessageBoxButton.OK, null, "#AppName#");

                    // The flag must be set before ShowPopup, because the reopening runs
                    // popPassageDate_PopupOpening, which reads it.
                    m_bPassageDateInValid = true;

                    //not pass validation,Go back PopupButtonEidt's popPassageDate_PopupOpening
                    popPassageDate.ShowPopup();

                    return;
                }

                //Refresh data
                if (popPassageDate.PopupContentData is PassTimeSettings)
                {
                    DialogUndoRedoManager.Backup(this);

                    MyData.PassTimeSettings = popPassageDate.PopupContentData as PassTimeSettings;

                    DialogUndoRedoManager.Commit(this);
                }

                m_bPassageDateInValid = false;

                // The popup is closed only after a successful or skipped update; the error path
                // returned earlier and left it open.
                popPassageDate.ClosePopup();
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
        #endregion
    }
}
