/*
 * Shows a modal dialog with a message and a list of functions that are not available for a given
 * file format and file version. All three constructors call Initialize, and the shorter ones
 * supply a default caption and icon. OK and Cancel set DialogResult to true or false before
 * closing, so a ShowDialog caller can tell the answers apart.
 */
using static TELRIVIA.MLV5.Manager;
using DevExpress.Xpf.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.App;


namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// MessageBoxBackwardCompatible.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MessageBoxBackwardCompatible : ThemedWindowBase
    {
        public static class Const
        {
            /// <summary>
            /// The shorter constructors pass this sentinel caption, and Initialize swaps it for
            /// App.Name; a caller passing this exact text also gets the app name.
            /// </summary>
            public const string AppName = "#AppName#";
        }
        public MessageBoxBackwardCompatible(string Message, MessageBoxImage Image, string Caption, int FileVersion, EnumMLFileFormat FileFormat)
        {
            this.Initialize(Message, Image, Caption, FileVersion, FileFormat);
        }
        public MessageBoxBackwardCompatible(string Message, MessageBoxImage Image, int FileVersion, EnumMLFileFormat FileFormat)
        {
            this.Initialize(Message, Image, Const.AppName, FileVersion, FileFormat);
        }
        public MessageBoxBackwardCompatible(string Message, int FileVersion, EnumMLFileFormat FileFormat)
        {
            this.Initialize(Message, MessageBoxImage.Exclamation, Const.AppName, FileVersion, FileFormat);
        }

        private void Initialize(string Message, MessageBoxImage Image, string Caption, int FileVersion, EnumMLFileFormat FileFormat)
        {
            this.InitializeComponent(); // 화면 컨트롤 초기화

            string caption = Caption;
            if (caption == Const.AppName)
            {
                caption = App.Name;
            }
            this.Title = caption;
            this.txtMsg.Text = Message;

            // The int is cast straight to the enum, and the format and version pair selects the
            // unavailable functions listed below the message.
            EnumMLFileVersion crruntFileVersion = (EnumMLFileVersion)FileVersion;

            List<string> lstNotAvailableFunctions = FileVersionList.GetNotAvailableFunctions(FileFormat, crruntFileVersion);
            this.lstOutputFunctionList.ItemsSource = lstNotAvailableFunctions;
        }

        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes a splash screen that is still showing, then activates this dialog so it
                // comes to the front.
                if (DXSplashScreen.IsActive)
                {
                    DXSplashScreen.Close();
                    this.Activate();
                }
            }
            catch (System.Exception ex)
            {
                this.HandleException(ex, true);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // A false result lets the caller treat Cancel as declining.
            this.DialogResult = false;
            this.Close();
        }
    }
}
