/*
 * Dialog that asks for a reserve data sort order and a print prompt mode. Each choice is read back
 * as an enum by casting the drop-down's selected index, after the dialog closes with OK.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLPresetPrint.Print.UI.Dialog
{
    public partial class SetMultipleLayoutPrintAction : ThemedWindowBase
    {
        public SetMultipleLayoutPrintAction()
        {
            InitializeComponent();

            SetUIStringResources();
            SetDropDownItemsSource();

            // Both drop-downs start on their first item, so each getter returns the enum value for
            // index 0 if the user changes nothing.
            this.drpDataSort.SelectedIndex = 0;
            this.drpPrintPromp.SelectedIndex = 0;
        }

        /// <summary>
        /// The selected index is cast straight to the enum, so the items' order must match the enum
        /// values counted from 0.
        /// </summary>
        public EnumSortReserveData GetDataSort()
        {
            return (EnumSortReserveData)this.drpDataSort.SelectedIndex;
        }

        public EnumShowPrintPrompt GetPrintPromp()
        {
            return (EnumShowPrintPrompt)this.drpPrintPromp.SelectedIndex;
        }

        #region Private Method

        private void SetUIStringResources()
        {
            this.Title = this.GetString("Window.Title");
        }
        private void SetDropDownItemsSource()
        {
            this.drpDataSort.ItemsSource = DisplayStringAttributePreset.CreateComboBoxEditItemsForEnum(typeof(EnumSortReserveData));
            this.drpPrintPromp.ItemsSource = DisplayStringAttributePreset.CreateComboBoxEditItemsForEnum(typeof(EnumShowPrintPrompt));
        }

        #endregion

        #region EventHendler

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        /// <summary>
        /// Closes without setting DialogResult, so ShowDialog returns false for Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Any failure while opening help goes to HandleException instead of escaping the click
        /// handler.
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
