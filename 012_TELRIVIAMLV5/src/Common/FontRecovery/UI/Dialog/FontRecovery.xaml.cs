/*
 * Dialog that shows a warning message and a block of font recovery text, and lets the user toggle
 * line wrapping of that text, save it to a file, or close with OK. The constructor stores the
 * message and text, and the Loaded handler copies them into the warning label and log box. Static
 * routed commands reach the OK, Save and Wrapping handlers, and each CanExecute handler sets
 * whether its command is enabled. LogTextWrapping holds the wrapping mode the toggle flips, and
 * the checked-change handler pushes it to the log box.
 */
using DevExpress.Xpf.Bars;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Controls;
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Common.FontRecovery.UI.Dialog
{
    /// <summary>
    /// FontRecovery.xaml の相互作用ロジック
    /// </summary>
    public partial class FontRecovery : ThemedWindowBase
    {
        public String WarningMessage { get; set; }
        public String FontRecoveryTarget { get; set; }

        /// <summary>
        /// Empty recovery text means there is nothing to save. This disables the Save command and
        /// makes Save return Cancel at once.
        /// </summary>
        public Boolean CanSave => (FontRecoveryTarget.Length > 0);

        /// <summary>
        /// Starts as Wrap, so the first toggle switches the log to NoWrap.
        /// </summary>
        public static readonly DependencyProperty LogTextWrappingProperty =
            DependencyProperty.Register("LogTextWrapping", typeof(TextWrapping), typeof(FontRecovery), new PropertyMetadata(TextWrapping.Wrap));

        public TextWrapping LogTextWrapping
        {
            get { return (TextWrapping)GetValue(LogTextWrappingProperty); }
            // Only WrappingCommandExecuted changes this value from inside the class.
            private set { SetValue(LogTextWrappingProperty, value); }
        }

        public static RoutedCommand OkCommand = new RoutedCommand();
        public static RoutedCommand SaveCommand = new RoutedCommand();
        public static RoutedCommand WrappingCommand = new RoutedCommand();

        private FontRecovery()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These values are copied to the controls only on Loaded, so changing the properties after
        /// the window loads does not refresh the display.
        /// </summary>
        public FontRecovery(String ownerAppName, String warningMessage, String fontRecoveryTarget) : this()
        {
            Title = ownerAppName;
            WarningMessage = warningMessage;
            FontRecoveryTarget = fontRecoveryTarget;
        }

        public EnumResult Save()
        {
            if (!CanSave)
            {
                return EnumResult.Cancel;
            }

            CustomSaveFileDialog dialog = CustomSaveFileDialog.Create(EnumFileDialogType.SaveLog);
            dialog.Title = GetString("FileDialog.Title");
            dialog.Filter = GetString("FileDialog.Filter");

            // The default file name takes its parts from local time, zero-padded: a year of 7
            // gives "0007" and a month of 3 gives "03".
            DateTime currentDate = DateTime.Now;
            dialog.FileName = GetString("FileDialog.FileName",
                                        currentDate.Year.ToString("#0000"),
                                        currentDate.Month.ToString("#00"),
                                        currentDate.Day.ToString("#00"),
                                        currentDate.Hour.ToString("#00"),
                                        currentDate.Minute.ToString("#00"));

            // The file dialog is owned by the application's main window, not by this dialog.
            EnumResult result = dialog.ShowDialog(Application.Current.MainWindow);
            if (!result.Equals(EnumResult.OK))
            {
                return EnumResult.Cancel;
            }

            String sError;
            // A write failure shows a warning with the exception message, and the method still
            // returns OK.
            if (!SaveLog(dialog.FileName, out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_SaveFailed", sError));
            }

            return EnumResult.OK;
        }

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            tbWarningMessage.Text = WarningMessage;
            txtLog.Text = FontRecoveryTarget;
        }

        private void BarItemWrapping_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Copies the current LogTextWrapping into the log box.
            txtLog.TextWrapping = LogTextWrapping;
        }

        private Boolean SaveLog(String sFilePath, out String sError)
        {
            sError = String.Empty;

            try
            {
                // Passing false overwrites any existing file. The text is written as UTF-16 with a
                // trailing line break.
                using (var sw = new System.IO.StreamWriter(sFilePath, false, System.Text.Encoding.Unicode))
                {
                    sw.WriteLine(FontRecoveryTarget);
                }

                return true;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
            }

            return false;
        }

        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown modally and reports true to its caller.
            DialogResult = true;
        }

        private void WrappingCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Closes open bar menus first, so none stays open after the command runs.
            barManager.CloseAllPopups();

            // NoWrap becomes Wrap, and both Wrap and WrapWithOverflow become NoWrap.
            // WrapWithOverflow is therefore never restored by toggling.
            switch (LogTextWrapping)
            {
                case TextWrapping.NoWrap:
                    LogTextWrapping = TextWrapping.Wrap;
                    break;

                case TextWrapping.Wrap:
                case TextWrapping.WrapWithOverflow:
                    LogTextWrapping = TextWrapping.NoWrap;
                    break;

                default:
                    break;
            }
        }

        private void WrappingCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void SaveCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Closes bar popups so none stays open over the save file dialog.
            barManager.CloseAllPopups();
            Save();
        }

        private void SaveCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanSave;
        }
    }
}
