/*
 * A layout settings dialog that binds DesignSettings as its DataContext and remembers the printer
 * model it opened with. OK first lets LayoutParam veto. For Telrivia devices with a file open or
 * being edited, a changed model must then be confirmed. Only then do UpdateMultiple and
 * DialogResult true run.
 */
using System;
using System.Windows;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetLayout.xaml the visual logical
    /// </summary>
    public partial class SetLayout : ThemedWindowBase
    {
        private DesignSettings m_oSettings;
        /// <summary>
        /// m_oSettings is the same object as the DataContext, so comparing its PrinterModel with
        /// this copy shows whether the model changed in the dialog.
        /// </summary>
        private string m_sPrinterModel;

        public SetLayout(ref DesignSettings oSettings)
        {
            InitializeComponent();
            this.Title = this.GetString("Window.Title");
            this.DataContext = oSettings;
            m_oSettings = oSettings;
            m_sPrinterModel = oSettings.PrinterModel;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // check not edit mode
                if (LayoutParam.ShowMessageBox())
                { return; }

                #region GNJ005 Update
                if (this.m_oSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    if (Manager.File.OpenState == EnumOpenState.OpenedEditOK || Manager.File.IsEditing)             // Only when the mlf file is opened, to check the printer model.
                    {
                        String sPrinterModel = this.m_oSettings.PrinterModel;

                        // Any answer other than Yes, with No as the default, keeps the dialog open
                        // and skips the update.
                        if (this.m_sPrinterModel != sPrinterModel &&
                            MessageBoxBase.ShowQuestionLevelMessage(GetString("Message.Q_ChangePrinter"), MessageBoxButton.YesNo, MessageBoxResult.No, "#AppName#") != MessageBoxResult.Yes)
                        { return; }
                    }
                }
                #endregion

                // Reached only after the checks pass, so settings are applied just before the
                // dialog closes.
                m_oSettings.UpdateMultiple();

                base.DialogResult = true;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.LayoutParam.bneModel.Focus();
        }

        /// <summary>
        /// Designated button: Help click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
    }
}
