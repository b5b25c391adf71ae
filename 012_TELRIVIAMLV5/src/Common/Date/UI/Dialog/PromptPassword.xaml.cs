/*
 * Asks for the base-date password and closes with DialogResult true only when the maintenance
 * settings accept the typed text. Checking is done through the static routed command
 * PasswordVerifyCommand, whose CanExecute handler always allows it. A rejected password shows a
 * warning and keeps the dialog open for another try. The help id depends on the application type,
 * and on load the title is set and focus moves to the password box.
 */
using System;
using System.Windows;
using System.Windows.Input;

using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Date.UI.Dialog
{
    public partial class PromptPassword : ThemedWindowBase
    {
        public PromptPassword()
        {
            InitializeComponent();

            SetHelpId();
        }

        #region EventHandler

        public static RoutedCommand
            PasswordVerifyCommand = new RoutedCommand();

        private void PasswordVerifyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// When the maintenance settings are null, nothing happens and the dialog stays open.
        /// </summary>
        private void PasswordVerifyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var setting = Manager.App.MaintenanceSettings;

            if (setting != null)
            {
                if (setting.CheckBaseDatePassword(dxePassword.Text))
                {
                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageText.W_InvalidPassword"), MessageBoxButton.OK, null, "#AppName#");
                    // Selecting the rejected text means the next keystrokes replace it.
                    dxePassword.SelectAll();
                    dxePassword.Focus();
                    return;
                }
            }
        }

        #endregion

        #region Private Method

        // set help id by application type
        private void SetHelpId()
        {
            // Any other application type leaves HelpId unchanged.
            switch (Manager.App.ApplicationType)
            {
                case MLV5.Common.App.EnumApplicationType.MLPrint:
                    this.HelpId = @"MLPrint_Dialog_App_BaseDateTimePassword";
                    break;

                case MLV5.Common.App.EnumApplicationType.MLPresetPrint:
                    this.HelpId = @"MLPresetPrint_Dialog_App_BaseDateTimePassword";
                    break;
            }
        }

        #endregion

        #region Event Handler

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = GetString(@"Window.Title");

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.dxePassword.Focus();
            }));
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (System.Exception ex)
            {
                // Failures from showing help go to HandleException instead of escaping the click
                // handler.
                HandleException(ex, true);
            }
        }

        #endregion
    }
}
