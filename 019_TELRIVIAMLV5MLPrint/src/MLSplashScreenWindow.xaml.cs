/*
 * Splash window shown during startup: it takes the dispatcher thread's cultures, shows the
 * executing assembly's version, can be dragged with the left mouse button and closes when
 * CloseSplashScreen is called.
 */
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Resources;


namespace TELRIVIA.MLV5.MLPrint
{
    /// <summary>
    /// MLSplashScreenWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MLSplashScreenWindow : Window, ISplashScreen
    {
        private StreamResourceInfo m_oStreamResourceInfo;

        public MLSplashScreenWindow()
        {
            // The window may be built on a thread other than the dispatcher's, so both cultures
            // are copied before the XAML loads its text.
            Thread.CurrentThread.CurrentCulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentUICulture;

            InitializeComponent();

            //バージョン
            tbVersion.Text = "Ver." + string.Format("{0}", Assembly.GetExecutingAssembly().GetName().Version);
        }

        public void Progress(double value)
        {
        }

        public void CloseSplashScreen()
        {
            if (m_oStreamResourceInfo != null)
            {
                m_oStreamResourceInfo.Stream.Close();
                m_oStreamResourceInfo.Stream.Dispose();
                m_oStreamResourceInfo = null;
            }

            this.Close();
        }

        public void SetProgressState(bool isIndeterminate)
        {
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so other button states return early.
            if (e.ButtonState != MouseButtonState.Pressed)
            {
                return;
            }

            this.DragMove();
        }
    }

}
