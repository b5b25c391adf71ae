/*
 * Code-behind for a dock window that edits a base date through a masked popup date control,
 * keeping the view model and the shared Manager.Date state in step. On load it sets the mask,
 * read-only state and background from view model flags, and puts the current time of day into a
 * time-input value that shows midnight when no user input is recorded. Calendar selections and
 * edits update the user-input and system-date flags on both the view model and Manager.Date. In
 * print applications, edits are then checked against lower and upper limits, which can raise a
 * range error message. The popup's size is saved to the view model on close and put back by
 * UpdatePopupCalendarSize.
 */
using TELRIVIA.MLV5.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Preview;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;
using System.Windows.Threading;
using DevExpress.Xpf.Core.Native;
using System.Dynamic;

namespace TELRIVIA.MLV5.Common.Date.UI.View
{
    /// <summary>
    /// Interaction logic for DateView.xaml
    /// </summary>
    public partial class DateView : DockWindowView
    {
        public DateView()
        {
            InitializeComponent();
        }

        public DateViewModel ViewModel
        {
            get { return this.DataContext as DateViewModel; }
        }

        public MaskedCustomPopupBase BaseDateInputControl
        {
            get { return this.popStandardDate; }
        }

        #region Custom Method

        public void UpdatePopupCalendarSize()
        {
            if (this.popStandardDate == null)
                return;

            // Restores the size that DateTime_PopupClosed saved, so the calendar reopens at its
            // last size.
            this.popStandardDate.PopupWidth = this.ViewModel.PopupWidth;
            this.popStandardDate.PopupHeight = this.ViewModel.PopupHeight;
        }

        public void ShowPopupCalendar()
        {
            if (this.popStandardDate == null)
                return;

            // Returns early when the popup is already open, so ShowPopup is not called a second
            // time.
            if (this.popStandardDate.IsPopupOpen)
                return;

            this.popStandardDate.ShowPopup();
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Returns true only in print or preset-print applications, when user input is recorded on
        /// the view model or Manager.Date, and Manager.Date.IsBaseTimeLowerError reports an error.
        /// Every other case returns false.
        /// </summary>
        private bool IsBaseDateLowerLimit(DateTime dtNewValue, DateTime dtNow)
        {
            bool blnError = false;

            // Only print related applications check the date range
            if (Manager.App.ApplicationType != EnumApplicationType.MLPrint
                && Manager.App.ApplicationType != EnumApplicationType.MLPresetPrint)
                return blnError;

            if (!(this.ViewModel.HasUserInput) && !(Manager.Date.HasUserInput))
                return blnError;

            blnError = Manager.Date.IsBaseTimeLowerError(dtNewValue, dtNow);

            return blnError;
        }

        /// <summary>
        /// Same gating as IsBaseDateLowerLimit, but the result comes from
        /// Manager.Date.IsBaseTimeUpperError.
        /// </summary>
        private bool IsBaseDateUpperLimit(DateTime dtNewValue, DateTime dtNow)
        {
            bool blnError = false;

            // Only print related applications check the date range
            if (Manager.App.ApplicationType != EnumApplicationType.MLPrint
                && Manager.App.ApplicationType != EnumApplicationType.MLPresetPrint)
                return blnError;

            if (!(this.ViewModel.HasUserInput) && !(Manager.Date.HasUserInput))
                return blnError;
            
            bool blnBeyond = Manager.Date.IsBaseTimeUpperError(dtNewValue, dtNow);

            return blnBeyond;
        }

        private void GenerateBaseDateRangeErrorMessage(DateTime dtNewData, DateTime dtNow)
        {
            Manager.Date.GenerateBaseDateRangeErrorMessage(dtNewData, dtNow);

            // The date input is focused last, so focus ends on it when it is focusable and on
            // btnSystem otherwise.
            if ((this.btnSystem != null) && this.btnSystem.Focusable)
                this.btnSystem.Focus();

            if ((this.popStandardDate != null) && (this.popStandardDate.Focusable))
                this.popStandardDate.Focus();
        }

        #endregion
        #region Event Method

        private void DockWindowView_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.IsLoaded)
            {                
                // Standard .NET format strings: "g" is short date plus short time when time input
                // is on, and "d" is the short date only.
                this.popStandardDate.Mask = ViewModel.IsTimeInputSet ? "g" : "d";
                this.popStandardDate.IsReadOnly = ViewModel.IsTimeInputSet || ViewModel.IsPasswordSet;
                this.popStandardDate.Background = ViewModel.IsPasswordSet ? System.Windows.Media.Brushes.LightGray : this.popStandardDate.Background;

                DateTime dtEdit;
                // If the text does not parse, dtEdit stays DateTime.MinValue, whose hour and
                // minute are both zero.
                DateTime.TryParse(this.popStandardDate.EditValue.ToString(), out dtEdit);

                // For example, a stored value at 00:00 with the clock at 14:35:20 becomes the same
                // day at 14:35:20. Only the time of day changes, and only when the user has
                // entered nothing.
                if (this.popStandardDate != null && ViewModel.IsTimeInputSet
                    && !(Manager.Date.HasUserInput)
                    && dtEdit.Hour == 0
                    && dtEdit.Minute == 0)
                {
                    DateTime dtNow = new DateTime(dtEdit.Year,
                                                  dtEdit.Month,
                                                  dtEdit.Day,
                                                  DateTime.Now.Hour,
                                                  DateTime.Now.Minute,
                                                  DateTime.Now.Second);

                    this.popStandardDate.EditValue = dtNow;
                    dtEdit = dtNow;
                }

                // A time-input date that the user entered and that does not come from the system
                // date is marked as user input on the view model, and the view model's timer is
                // stopped.
                if (ViewModel.IsTimeInputSet
                    && Manager.Date.HasUserInput
                    && !Manager.Date.IsUsingSystemDate)
                {
                    ViewModel.HasUserInput = true;
                    ViewModel.StopTimer();
                }
            }
        }

        private void DateTime_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            var oPopup = sender as CustomPopupBase;
            if (oPopup == null)
                return;

            // Saved here so that UpdatePopupCalendarSize can apply the size again later.
            this.ViewModel.PopupWidth = oPopup.PopupWidth;
            this.ViewModel.PopupHeight = oPopup.PopupHeight;
        }

        private void PopupCalendarContent_SelectedDateChanged(DateTime oNewValue)
        {
            // Flags are updated before BaseDate is written.
            UpdateViewModelSettings(oNewValue);

            UpdateBaseDateSettings(oNewValue);            
        }

        private void popStandardDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Does nothing when either the old or the new value is null, so the first assignment
            // and clearing the value run no checks.
            if (e == null || e.NewValue == null || e.OldValue == null)
                return;

            DateTime dtNewValue = DateTime.Parse(e.NewValue.ToString());
            DateTime dtNow = DateTime.Now;

            UpdateViewModelSettings(dtNewValue);

            // For History previews in MLPrint, the flags are updated but the range check is
            // skipped.
            if (Manager.App != null && Manager.App.ApplicationType == EnumApplicationType.MLPrint
                 && Manager.Preview != null && Manager.Preview.ViewModel != null
                 && Manager.Preview.ViewModel.PreviewType == Preview.EnumPreviewType.History)
            {
                return;
            }

            // Both limits are always evaluated, and a single message is raised if either one
            // fails.
            bool blnError = IsBaseDateLowerLimit(dtNewValue, dtNow);
            bool blnBeyond = IsBaseDateUpperLimit(dtNewValue, dtNow);

            if (blnError || blnBeyond)
                GenerateBaseDateRangeErrorMessage(dtNewValue, dtNow);
        }

        private void UpdateViewModelSettings(DateTime oNewValue)
        {
            DateTime dtSystem = DateTime.Now;

            // Applies only when Manager.Date is not in time-input mode, and compares calendar days
            // only. Picking today at any hour counts as the system date; picking yesterday sets
            // HasUserInput true and IsUsingSystemDate false on both objects.
            if (!(Manager.Date.IsTimeInputSet))
            {
                if (dtSystem.Date.CompareTo (oNewValue.Date) != 0)
                {
                    ViewModel.HasUserInput = true;
                    ViewModel.IsUsingSystemDate = false;

                    Manager.Date.HasUserInput = true;
                    Manager.Date.IsUsingSystemDate = false;
                }
                else
                {
                    ViewModel.HasUserInput = false;
                    ViewModel.IsUsingSystemDate = true;

                    Manager.Date.HasUserInput = false;
                    Manager.Date.IsUsingSystemDate = true;
                }
            }
        }

        private void UpdateBaseDateSettings(DateTime oNewValue)
        {
            // BaseDate is written only when keyboard focus is outside the popup control. While the
            // user is typing in the box, a calendar selection leaves BaseDate unchanged.
            if (popStandardDate != null && !popStandardDate.IsKeyboardFocusWithin)
                this.ViewModel.BaseDate = oNewValue;
        }

        private void popStandardDate_GotFocus(object sender, RoutedEventArgs e)
        {
            MaskedCustomPopupBase oInput = sender as MaskedCustomPopupBase;
            // The control is recorded only when it holds focus itself, not when focus lands on one
            // of its children.
            if (oInput != null && oInput.IsFocused)
                Manager.App.LastFocusedElement = oInput;
        }
        #endregion
    }
}
