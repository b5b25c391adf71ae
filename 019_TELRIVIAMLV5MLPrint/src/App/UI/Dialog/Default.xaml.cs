using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using DevExpress.Xpf.Core;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Date.UI.Controls;

namespace TELRIVIA.MLV5.MLPrint.App.UI.Dialog
{
    /// <summary>
    /// Default.xaml の相互作用ロジック
    /// </summary>
    public partial class Default : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {

        #region member
        /// <summary>
        /// Define date of user selecte via SetBaseDateTimePage
        /// </summary>
        private DateTime m_dtBaseDateText;

        /// <summary>
        /// Define initial date which show in SetBaseDateTimePage
        /// </summary>
        private DateTime m_dtBaseDateInit;

        /// <summary>
        /// Date Page
        /// </summary>
        private SetDateTimePage m_oDatePage = new SetDateTimePage();

        private TELRIVIA.MLV5.Common.App.Data.MaintenanceSettings m_oSettings = MLPrint.Manager.App.MaintenanceSettings;

        /// <summary>
        /// Data Binding
        /// </summary>
        private Data.Default MyData
        {
            get => (this.DataContext as Data.Default);
        }

        /// <summary>
		/// Property flag if Password Protected is set
		/// </summary>
		private bool IsPasswordProtectSet
		{
			// Null settings count as not protected.
			get => m_oSettings != null && m_oSettings.BaseDateSetting.AllowPasswordProtection;
		}

        #endregion

        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public Default()
        {
            InitializeComponent();
        }
        #endregion

        #region function
        /// <summary>
        /// Show revalent category page
        /// </summary>
        private void ShowCategory()
        {
            if (!this.IsInitialized) { return; }

            if (this.lstCategory.SelectedItem == this.itmDate)
            {
                this.ctlContent.GuideText = this.GetString("DateHeader.GuideText");
                this.ctrlPage.Content = this.m_oDatePage;
                this.HelpId = "MLPrint_Dialog_App_Default_Date";
            }
        }

        /// <summary>
		/// Validate date is select by user on BaseDateTimePage
		/// </summary>
		private void ValidateBaseDate()
        {
            var oBaseDataTime = this.m_oDatePage.DataContext as Data.Default;

            // Convert textbox data into DataTime
            DateTime.TryParse($"{this.m_oDatePage.UserEnteredBaseDate}", out m_dtBaseDateText);

            bool? result = true;

            this.MyData.HasUserInput = oBaseDataTime.HasUserInput;
			this.MyData.IsUsingSystemDate = oBaseDataTime.IsUsingSystemDate;

			// The password is asked only when protection is on and the user entered a date;
			// choosing the system date needs no password.
			if (this.m_oSettings.BaseDateSetting.AllowPasswordProtection && this.MyData.HasUserInput)
            {
                this.DoPasswordConfirmation(oBaseDataTime, out result);
                // Cancel or a failed prompt reverts to the current system date and marks it as
                // system-chosen, yet the dialog still closes, with a null DialogResult.
                if(!result.HasValue)
                {
					this.MyData.BaseDate = DateTime.Now;
					this.MyData.HasUserInput = false;
					this.MyData.IsUsingSystemDate = true;
				}
			}

            // Setting DialogResult closes the window; true is kept when no password was required.
            this.DialogResult = result;
        }

		/// <summary>
		/// Do password confirmation.
		/// </summary>
		/// <param name="pageDataContext">current datacontext of DetaultWindow's page's median</param>
		/// <param name="dialogResult">dialog's result</param>
		private void DoPasswordConfirmation(Data.Default pageDataContext, out bool? dialogResult)
        {
            var resultDialog = new TELRIVIA.MLV5.Common.Date.UI.Dialog.PromptPassword().ShowDialog(out Exception exception);
            switch(resultDialog)
            {
                case EnumResult.OK:
                    dialogResult = true;
                    break;
                case EnumResult.Cancel:
                    dialogResult = null;
                    break;
                default:
                    if (exception != null)
                    {
                        this.HandleException(exception, true);
                    }
                    dialogResult = null;
                    break;
            }
        }
        #endregion

        #region event handler
        /// <summary>
        /// Window Loaded Event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Parameter </param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (DXSplashScreen.IsActive)
            {
                // Close progress window
                DXSplashScreen.Close();
                // Closing the splash can leave another window in front, so this dialog is brought
                // forward.
                this.Activate();
            }

            // set caption
            this.Title = this.GetString("Window.Title");

            // show selected category
            this.ShowCategory();

            // focus
            this.Dispatcher.BeginInvoke(new Action(() => {this.lstCategory.Focus();}));

            // Copy for comparison to user entered date
            this.m_dtBaseDateInit = this.MyData.BaseDate;
        }

        /// <summary>
        /// Data binding
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Parameter </param>
        private void ThemedWindowBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The page binds to this object and the dialog reads it back, so a non-Default
            // DataContext is refused at once.
            if (this.MyData == null){ throw new NullReferenceException(); }
            this.m_oDatePage.DataContext = this.MyData;
        }

        /// <summary>
        /// Switch pages in response to the selected category
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Parameter </param>
        private void lstCategory_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            this.ShowCategory();
        }

        /// <summary>
        /// Private Event OK Button Click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Parameter </param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.ValidateBaseDate();
        }

        /// <summary>
		/// Closing event
		/// It will set base date to Manager.Date
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event Parameter</param>
		private void ThemedWindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close, Cancel included, so the shared date's flags follow the dialog
            // even when Manager keeps the old Default.
            if (MLPrint.Manager.Date != null)
            {
                MLPrint.Manager.Date.HasUserInput = this.MyData.HasUserInput;
                MLPrint.Manager.Date.IsUsingSystemDate = this.MyData.IsUsingSystemDate;
            }
		}

		/// <summary>
		/// Event Btn Help Click
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">routed event</param>
		private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
				MLPrint.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
		}
		#endregion
	}
}
