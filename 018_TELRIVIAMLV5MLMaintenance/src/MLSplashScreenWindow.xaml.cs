/*
 * A splash window shown by the DevExpress splash screen during startup. It copies the UI thread's
 * cultures onto the thread it is built on, shows the assembly version, and can be dragged with the
 * left mouse button. Its progress methods do nothing. CloseSplashScreen disposes any resource
 * stream it holds and then closes the window.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Resources;

namespace TELRIVIA.MLV5.MLMaintenance {
    public partial class MLSplashScreenWindow : System.Windows.Window, DevExpress.Xpf.Core.ISplashScreen {

        private StreamResourceInfo m_oStreamResourceInfo;

        public MLSplashScreenWindow() {
            // The window can be built on a thread other than the UI thread, so the cultures are
            // copied to make text and formatting match the main UI.
            Thread.CurrentThread.CurrentCulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentUICulture;
            this.InitializeComponent();
            this.tbVersion.Text = "Ver." + string.Format("{0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
        }

        public void Progress(double value) {
        }

        public void CloseSplashScreen() {
            // The stream is disposed before the window closes, and the field is set to null so a
            // repeated call skips it.
            if ( m_oStreamResourceInfo != null)
            {
                m_oStreamResourceInfo.Stream.Close();
                m_oStreamResourceInfo.Stream.Dispose();
                m_oStreamResourceInfo = null;
            }

            this.Close();
        }

        public void SetProgressState(bool isIndeterminate) {
        }
    
        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is held down, so any other button state
            // returns early.
            if (e.ButtonState != System.Windows.Input.MouseButtonState.Pressed)
            {
            return;
            }
    
            // Drag the window.
            DragMove();
        }
    }
}
