/*
 * Builds the Help ribbon's commands. The constructor creates six RibbonCommand objects, each
 * pairing an execute handler with a can-execute check. Each command is stored in a dependency
 * property so the ribbon markup can bind to it, and is also added to the Commands collection used
 * by MainCmdBase. The handlers either hand off to MLDesign.Manager.App (help, PDF manual), open
 * the support dialog, or pass a URL from App to Process.Start.
 */
using System;
using System.Diagnostics;
using System.Windows;
using TELRIVIA.MLV5.Common.App.UI.Dialog;

namespace TELRIVIA.MLV5.MLDesign.Windows.UI {
    public class MainRibbonHelpCmd : MainCmdBase {

        private class Const
        {
            public struct ResourceKeys
            {
                public const string ResourceFile = "Windows/UI/MainString.xaml";
            }
        }
        #region DependencyProperty / RoutedEvents

        /// <summary>
        /// Registered without metadata, so each command property holds null until
        /// MainCmdHelpInitialize assigns it.
        /// </summary>
        public static readonly DependencyProperty OnlineHelpCommandProperty =
            DependencyProperty.Register("OnlineHelpCommand", typeof(RibbonCommand), typeof(MainRibbonHelpCmd));

        public static readonly DependencyProperty ManualCommandProperty =
            DependencyProperty.Register("ManualCommand", typeof(RibbonCommand), typeof(MainRibbonHelpCmd));

        public static readonly DependencyProperty ManualWebCommandProperty =
            DependencyProperty.Register("ManualWebCommand", typeof(RibbonCommand), typeof(MainRibbonHelpCmd));

        public static readonly DependencyProperty ManualPdfCommandProperty =
            DependencyProperty.Register("ManualPdfCommand", typeof(RibbonCommand), typeof(MainRibbonHelpCmd));

        public static readonly DependencyProperty SupportCommandProperty =
            DependencyProperty.Register("SupportCommand", typeof(RibbonCommand), typeof(MainRibbonHelpCmd));

        public static readonly DependencyProperty DownloadCommandProperty =
            DependencyProperty.Register("DownloadCommand", typeof(RibbonCommand), typeof(MainRibbonHelpCmd));
        #endregion

        public MainRibbonHelpCmd() {
            // Commands are created during construction, so they already exist when bindings first
            // read the properties.
            MainCmdHelpInitialize();
        }

        private void MainCmdHelpInitialize() {

            // The Add calls run in a fixed order, and that order is the order the six commands
            // appear in Commands.
            OnlineHelpCommand = new RibbonCommand(new Action<object>(OnlineHelpExecute), new Func<Boolean>(OnlineHelpCanExecute));
            Commands.Add(OnlineHelpCommand);

            ManualCommand = new RibbonCommand(new Action<object>(ManualExecute), new Func<bool>(ManualCanExecute));
            Commands.Add(ManualCommand);

            ManualWebCommand = new RibbonCommand(new Action<object>(ManualWebExecute), new Func<bool>(ManualWebCanExecute));
            Commands.Add(ManualWebCommand);

            ManualPdfCommand = new RibbonCommand(new Action<object>(ManualPdfExecute), new Func<bool>(ManualPdfCanExecute));
            Commands.Add(ManualPdfCommand);

            SupportCommand = new RibbonCommand(new Action<object>(SupportExecute), new Func<bool>(SupportCanExecute));
            Commands.Add(SupportCommand);

            DownloadCommand = new RibbonCommand(new Action<object>(DownloadExecute), new Func<bool>(DownloadCanExecute));
            Commands.Add(DownloadCommand);
        }

        #region Command 프로퍼티

        public RibbonCommand OnlineHelpCommand
        {
            // The as-cast returns null rather than throwing if the property is unset or holds a
            // value of another type.
            get { return base.GetValue(OnlineHelpCommandProperty) as RibbonCommand; }
            set { base.SetValue(OnlineHelpCommandProperty, value); }
        }
        public RibbonCommand ManualCommand
        {
            get { return base.GetValue(ManualCommandProperty) as RibbonCommand; }
            set { base.SetValue(ManualCommandProperty, value); }
        }
        public RibbonCommand ManualWebCommand
        {
            get { return base.GetValue(ManualWebCommandProperty) as RibbonCommand; }
            set { base.SetValue(ManualWebCommandProperty, value); }
        }
        public RibbonCommand ManualPdfCommand
        {
            get { return base.GetValue(ManualPdfCommandProperty) as RibbonCommand; }
            set { base.SetValue(ManualPdfCommandProperty, value); }
        }
        public RibbonCommand SupportCommand
        {
            get { return base.GetValue(SupportCommandProperty) as RibbonCommand; }
            set { base.SetValue(SupportCommandProperty, value); }
        }
        public RibbonCommand DownloadCommand
        {
            get { return base.GetValue(DownloadCommandProperty) as RibbonCommand; }
            set { base.SetValue(DownloadCommandProperty, value); }
        }
        #endregion
        #region Command 메서드

        #region OnlineHelpCommand

        /// <summary>
        /// Always returns true, so the online help command is never disabled.
        /// </summary>
        public Boolean OnlineHelpCanExecute() {
            return true;
        }
        public void OnlineHelpExecute(object oParameter) {
            // No try/catch here, so any exception from ShowHelp reaches the caller, unlike the
            // URL-launching handlers.
            MLDesign.Manager.App.ShowHelp();
        }
        #endregion
        #region ManualCommand 메서드

        public Boolean ManualCanExecute() {
            return true;
        }
        /// <summary>
        /// Opens the same App.WebManualURL as ManualWebExecute.
        /// </summary>
        public void ManualExecute(object oParameter) {
            // The empty catch discards any exception from Process.Start, so a failed launch does
            // nothing visible.
            try {
                Process.Start(MLDesign.Manager.App.WebManualURL);
            }
            catch {
                
            }
        }
        #endregion
        #region ManualWebCommand 메서드

        public Boolean ManualWebCanExecute() {
            return true;
        }
        public void ManualWebExecute(object oParameter) {
            try {
                Process.Start(MLDesign.Manager.App.WebManualURL);
            }
            catch {

            }
        }
        #endregion
        #region ManualPdfCommand 메서드

        public Boolean ManualPdfCanExecute() {
            return true;
        }
        public void ManualPdfExecute(object oParameter) {
            // Delegates entirely to the application manager, and exceptions are not caught here.
            MLDesign.Manager.App.ShowManualPdf();
        }
        #endregion

        #region SupportCommand 메서드

        public Boolean SupportCanExecute() {
            // The command is enabled only while SupportInformation.IsEnableSupportIcon returns
            // true.
            return SupportInformation.IsEnableSupportIcon();
        }
        public void SupportExecute(object oParameter) {
            // Each click creates a fresh dialog, and ShowDialog keeps it modal until the user
            // closes it.
            new Common.App.UI.Dialog.SupportInformation().ShowDialog();
        }
        #endregion
        #region DownloadCommand 메서드

        public Boolean DownloadCanExecute() {
            return true;
        }
        /// <summary>
        /// Follows the same launch-and-ignore-failure pattern as ManualExecute, using
        /// App.DownloadSiteURL.
        /// </summary>
        public void DownloadExecute(object oParameter) {
            try {
                Process.Start(MLDesign.Manager.App.DownloadSiteURL);
            }
            catch {
                
            }
        }
        #endregion

        #endregion
    }
}
