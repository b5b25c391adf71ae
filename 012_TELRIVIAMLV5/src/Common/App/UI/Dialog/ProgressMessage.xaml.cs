/*
 * Shows a progress window with a title and a bindable message. The window is topmost only while
 * the application is active and is centered on the screen. UpdateCloseButtonVisibility shows or
 * hides both the close box and the Cancel button, and either of these closes the window.
 */
using System;
using System.Windows;

namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    /// <summary>
    /// プログレスメッセージを表示します
    /// </summary>
    public partial class ProgressMessage : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {
        /// <summary>
        /// Registered as a dependency property with an empty-string default so that XAML bindings
        /// can read MessageString and see its changes.
        /// </summary>
        private static readonly DependencyProperty MessageStringProperty = DependencyProperty.Register("MessageString", typeof(string), typeof(ProgressMessage), new PropertyMetadata(string.Empty));

        public ProgressMessage(string sTitle, string sMessageString)
        {
            InitializeComponent();
            this.Title = sTitle;
            this.MessageString = sMessageString;
            this.Topmost = true;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // These handlers subscribe to events of the whole application, so Topmost follows
            // whether any window of the application is active.
            Application.Current.Activated += Current_Activated;
            Application.Current.Deactivated += Current_Deactivated;
        }

        public string MessageString
        {
            get { return GetValue(MessageStringProperty) as string; }
            set { SetValue(MessageStringProperty, value); }
        }

        /// <summary>
        /// When bView is true, the Close control-box button and Cancel are shown. When it is false,
        /// both are hidden, and Collapsed also removes the button from the layout.
        /// </summary>
        public void UpdateCloseButtonVisibility(bool bView)
        {
            if(bView){ this.ControlBoxButtonSet = DevExpress.Xpf.Core.ControlBoxButtons.Close;}
            else{ this.ControlBoxButtonSet = DevExpress.Xpf.Core.ControlBoxButtons.None; }
            this.btnCancel.Visibility = bView ? Visibility.Visible : Visibility.Collapsed;
            
        }

        /// <summary>
        /// Dropping Topmost while the application is in the background stops this window from
        /// covering other programs' windows.
        /// </summary>
        private void Current_Deactivated(object sender, EventArgs e)
        {
            this.Topmost = false;
        }

        private void Current_Activated(object sender, EventArgs e)
        {
            this.Topmost = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
