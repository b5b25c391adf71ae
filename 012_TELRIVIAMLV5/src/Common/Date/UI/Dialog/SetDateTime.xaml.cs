/*
 * Hosts a SetDateTimePage for editing a base date, starting from the DateTime passed to the public
 * constructor. The dialog and the page share one Default object:
 * ThemedWindowBase_DataContextChanged and the Loaded handler both seed its BaseDate and hand it to
 * the page. Loaded also places the page into ctrlPage. When the window closes and Manager.Date is
 * not null, the editor's current value is validated again and the page's flags are copied onto the
 * dialog's Default.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.Date.Data;
using TELRIVIA.MLV5.Common.Date.UI.Controls;
using TELRIVIA.MLV5.Controls;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Common.Date.UI.Dialog
{
    public partial class SetDateTime : ThemedWindowBase
    {
        /// <summary>
        /// One page instance is created with the window; its constructor already reads the
        /// maintenance settings.
        /// </summary>
        private SetDateTimePage m_oSetDateTimePage = new SetDateTimePage();
        
        private DateTime m_odtLoadedDateTime;

        /// <summary>
        /// Private, so callers must go through the constructor that supplies the starting date.
        /// </summary>
        private SetDateTime()
        {
            InitializeComponent();

            SetHelpId();
              
        }

        public SetDateTime(DateTime dt) : this()
        {
            // Assigned before DataContext so the DataContextChanged handler, which reads this
            // field, sees the passed date.
            m_odtLoadedDateTime = dt;
            this.DataContext = new Default();

        }


        private Default MyData
        {
            get { return this.DataContext as Default; }
        }

        #region Private Method

        // set help id by application type
        private void SetHelpId()
        {
            switch (Manager.App.ApplicationType)
            {
                case MLV5.Common.App.EnumApplicationType.MLPrint:
                    this.HelpId = @"MLPrint_Dialog_App_BaseDateTime";
                    break;

                case MLV5.Common.App.EnumApplicationType.MLPresetPrint:
                    this.HelpId = @"MLPresetPrint_Dialog_App_BaseDateTime";
                    break;
            }
        }

        #endregion

        #region Event Handler

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
        
            MyData.BaseDate = m_odtLoadedDateTime;
            m_oSetDateTimePage.DataContext = MyData;
            this.ctrlPage.Content = m_oSetDateTimePage;
            this.Title = GetString(@"Window.Title");
        }

        private void ThemedWindowBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A DataContext that is not a Default is rejected with an exception.
            if(MyData == null)
                throw new NullReferenceException();

            MyData.BaseDate = m_odtLoadedDateTime;
            m_oSetDateTimePage.DataContext = MyData;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // On a window shown as a dialog, setting DialogResult closes it, which runs
            // ThemedWindowBase_Closing.
            this.DialogResult = true;
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (System.Exception ex)
            {
                HandleException(ex, true);
            }
        }

        #endregion


        private void ValidateBaseDateInput()
        {
            // An empty editor or a value other than a DateTime is not validated.
            var dt = m_oSetDateTimePage.popStandardDate.EditValue as DateTime?;
            if (dt.HasValue)
                m_oSetDateTimePage.ValidateBaseDate(dt.Value.ToString());

            // Copies the flags the page set back onto the dialog's own Default.
            var data = m_oSetDateTimePage.DataContext as Default;
            if(data != null)
            {
                MyData.HasUserInput = data.HasUserInput;
                MyData.IsUsingSystemDate = data.IsUsingSystemDate;
            }
                     
        }

        private void ThemedWindowBase_Closing(object sender, CancelEventArgs e)
        {
            // When Manager.Date is null, the flags stay as the page last left them; closing is
            // never cancelled here.
            if(Manager.Date != null)
            {
                ValidateBaseDateInput();
            }    
            
        }

    }
}
