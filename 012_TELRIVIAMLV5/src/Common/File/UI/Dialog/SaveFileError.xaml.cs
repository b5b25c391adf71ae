/*
 * Shows a save error message and its exception text, and reports through IsRetry whether the user
 * chose Retry. IsRetry becomes true only through the Retry button. Closing the window by any other
 * means leaves it false.
 */
using System.Windows;
using System.Windows.Controls;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.File.UI.Dialog
{
    /// <summary>
    /// SaveFileError.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaveFileError : Controls.ThemedWindowBase
    {
        public bool IsRetry { get; private set; }
        public SaveFileError(string sErrorMessage, string sExceptionMessage)
        {
            InitializeComponent();
            this.Title = Manager.App.Name;

            txbError.Text = sErrorMessage;
            txbException.Text = sExceptionMessage;

            // Retry gets the initial focus. The window is also shown in the taskbar so it can be
            // found when raised from a background save.
            btnRetry.Focus();
            this.ShowInTaskbar = true;
        }
        private void btnRetry_Click(object sender, RoutedEventArgs e)
        {
            IsRetry = true;
            this.Close();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
