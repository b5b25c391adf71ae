/*
 * Dialog that asks for a print quantity from a spinner. GetPrintQuantity returns the spinner value
 * as an int, and OK is the only button that sets DialogResult to true.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLPresetPrint.Print.UI.Dialog
{
    public partial class SetPrintQuantity : ThemedWindowBase
    {
        public SetPrintQuantity()
        {
            InitializeComponent();
            this.Title = this.GetString("Window.Title");
        }

        /// <summary>
        /// Reads the spinner value through an explicit int cast.
        /// </summary>
        public int GetPrintQuantity()
        {
            return (int)this.spnPrintQty.Value;
        }

        #region EventHandler

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Help errors are routed to HandleException, so a failed help call does not crash the
        /// dialog.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MLPresetPrint.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception exception)
            {
                this.HandleException(exception, true);
            }
        }

        #endregion
    }
}
