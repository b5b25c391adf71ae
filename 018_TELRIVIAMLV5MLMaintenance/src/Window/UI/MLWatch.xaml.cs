/*
 * Launches an external settings tool located in the same folder as the running assembly, passing
 * it the argument held in SplachSkipArgument and the admin password from the maintenance settings
 * on its command line. The click handler builds the argument string, starts the process and then
 * waits for it to exit. Any failure is passed to HandleException and also shown to the user as a
 * warning message.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
    using static TELRIVIA.MLV5.MLMaintenance.Manager;
    using Manager = TELRIVIA.MLV5.MLMaintenance.Manager;

    /// <summary>
    /// MLWatch.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MLWatch : LingualUserControl
    {
        /// <summary>
        /// Values are built once, when the class is first used, so the tool path is fixed for the
        /// life of the process.
        /// </summary>
        private static class Const
        {
            private static readonly string m_sMLWatchSettingToolFileName = "MLWatchSettingTool.exe";
            /// <summary>
            /// EscapedCodeBase gives an escaped file URI, and Uri.LocalPath turns it back into a
            /// plain local path, so folders with spaces still resolve before the directory is
            /// combined with the file name.
            /// </summary>
            private static readonly string m_sMLWatchSettingToolFilePath = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath), m_sMLWatchSettingToolFileName);

            private static readonly string m_sSplachSkipArgument = "/ss";
            /// <summary>
            /// The password goes between double quotes, so a password "abc" gives /pw:"abc" and the
            /// full argument string becomes /ss /pw:"abc".
            /// </summary>
            private static readonly string m_sPasswordArgumentFormat = "/pw:\"{0}\"";

            public static string MLWatchSettingToolFileName { get { return m_sMLWatchSettingToolFileName; } }
            public static string MLWatchSettingToolFilePath { get { return m_sMLWatchSettingToolFilePath; } }
            public static string SplachSkipArgument { get { return m_sSplachSkipArgument; } }
            public static string PasswordArgumentFormat { get { return m_sPasswordArgumentFormat; } }
        }

        public MLWatch()
        {
            InitializeComponent();
        }

        private void btnLauntchMLWatchSettingTool_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string sSplachSkipArgument = Const.SplachSkipArgument;
                string sPasswordArgument = string.Format(Const.PasswordArgumentFormat, Manager.App.MaintenanceSettings.AdminPassword);
                StringBuilder sbArguments = new StringBuilder();
                sbArguments.Append(sSplachSkipArgument);
                sbArguments.Append(" ");
                sbArguments.Append(sPasswordArgument);

                using (Process prcMLWatchSettingTool = new Process())
                {
                    prcMLWatchSettingTool.StartInfo.FileName = Const.MLWatchSettingToolFilePath;
                    prcMLWatchSettingTool.StartInfo.Arguments = sbArguments.ToString();

                    prcMLWatchSettingTool.Start();
                    // The handler does not return until the tool exits, so this control stays
                    // unresponsive while the tool is open.
                    prcMLWatchSettingTool.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                // A missing executable makes Start throw, which ends up here. ex.Message is
                // formatted into the localized warning text.
                this.HandleException(ex, false);
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.LaunchMLWathSettingToolFailded", ex.Message), MessageBoxButton.OK, (MessageBoxResult?)null, "#AppName#");
            }
        }
    }
}
