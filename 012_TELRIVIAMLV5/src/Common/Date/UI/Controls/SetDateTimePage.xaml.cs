/*
 * Lets the user pick a base date, and optionally a time, through the popStandardDate editor or the
 * cldDate calendar, then records in the bound Default whether that choice differs from the current
 * clock. Editor changes made while it has keyboard focus, and calendar selections made after the
 * control has loaded, both go through ValidateBaseDate. ValidateBaseDate compares the value with
 * DateTime.Now and sets HasUserInput and IsUsingSystemDate through UserHasEnteredDateTime. The
 * constructor reads the maintenance settings and chooses the editor mask. A Default must be the
 * DataContext before any handler runs, because MyData is dereferenced without a null check.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Editors;

using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Date.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Date.UI.Controls
{
    public partial class SetDateTimePage : LingualUserControl
    {
        /// <summary>
        /// Stays null when the application's maintenance settings cannot be read; ValidateBaseDate
        /// then compares only the calendar day.
        /// </summary>
        private MaintenanceSettings m_oSettings = null;

        public SetDateTimePage()
        {
            InitializeComponent();
            Initialize();
        }

        /// <summary>
        /// Returns null when DataContext is not a Default.
        /// </summary>
        private Default MyData
        {
            get { return this.DataContext as Default; }
        }

        /// <summary>
        /// An empty or unparseable editor value yields DateTime.MinValue, since TryParse sets its
        /// out value to default on failure.
        /// </summary>
        public DateTime UserEnteredBaseDate
        {
            get
            {
                DateTime result;
                DateTime.TryParse(Convert.ToString(popStandardDate.EditValue), out result);

                return result;
            }
        }


        #region Click Event

        private void btnSystemDate_Click(object sender, RoutedEventArgs e)
        {
            MyData.BaseDate = DateTime.Now;
            MyData.HasUserInput = false;
            MyData.IsUsingSystemDate = true;
        }

        private void popStandardDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var dateTime = sender as MaskedTextEditBase;
            // Value changes raised while focus is elsewhere are ignored, so they leave the flags
            // untouched.
            if(dateTime.IsKeyboardFocusWithin)
            {
                ValidateBaseDate(Convert.ToString(dateTime.EditValue));
            }   
        }

        /// <summary>
        /// Example: with time allowed and the clock at 10:15 today, an input of today 10:16 counts
        /// as user input. Without time allowed, any time today counts as the system date. Non-empty
        /// text that fails to parse becomes MinValue, which differs from today and so counts as
        /// user input.
        /// </summary>
        public void ValidateBaseDate(string dateTime)
        {
            if (string.IsNullOrEmpty(dateTime))
                return;
            
            var now = DateTime.Now;

            DateTime userDateTime;
            DateTime.TryParse(dateTime, out userDateTime);

            if (m_oSettings != null && m_oSettings.BaseDateSetting.AllowSpecifyTime)
            {
                
                // Seconds and smaller units are not compared.
                if (userDateTime.Date.CompareTo(now.Date) != 0 || userDateTime.Hour != now.Hour || userDateTime.Minute != now.Minute)
                    UserHasEnteredDateTime(true);
                else
                    UserHasEnteredDateTime(false);
            }
            else
            {
                if (userDateTime.Date.CompareTo(now.Date) != 0)
                    UserHasEnteredDateTime(true);
                else
                    UserHasEnteredDateTime(false);
            }

        }

        private void UserHasEnteredDateTime(bool hasEntered)
        {
            if(hasEntered)
            {
                MyData.HasUserInput = true;
                MyData.IsUsingSystemDate = false;
            }
            else
            {
                MyData.HasUserInput = false;
                MyData.IsUsingSystemDate = true;
            }
        }

        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UserHasEnteredDateTime(false);

            // Focus is queued on the dispatcher so it runs after the current loading work has
            // finished.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                popStandardDate.Focus();
            }));
        }

        private void cldDate_SelectedDatesChanged(object sender, EventArgs e)
        {
            var cldDate = sender as DateNavigatorBase;
            if (this.IsLoaded && cldDate != null && 
                cldDate.SelectedDates != null && cldDate.SelectedDates.Count > 0)
            {
                // Only the first selected date is used; it is turned into text and parsed again by
                // ValidateBaseDate.
                var userDateTime = cldDate.SelectedDates[0];
                ValidateBaseDate(userDateTime.ToString());
            }     
        }

        #endregion


        private void Initialize()
        {

            // A thrown exception or a null settings object leaves m_oSettings null, and the mask
            // keeps whatever value it already had.
            try
            {
                m_oSettings = Manager.App.MaintenanceSettings;

                if (m_oSettings == null)
                {
                    throw new NullReferenceException();
                }
            }
            catch (Exception)
            {
                m_oSettings = null;
            }

            if (m_oSettings != null)
            {
                // The standard format "g" shows the date with a short time and "d" shows the date
                // only, which matches whether ValidateBaseDate compares hour and minute.
                this.popStandardDate.Mask = m_oSettings.BaseDateSetting.AllowSpecifyTime ? "g" : "d";
            }
        }


    }
}
