/*
 * Startup splash window for the DevExpress ISplashScreen contract. The constructor copies the UI
 * dispatcher thread's culture so the localized XAML matches the main application, then shows the
 * executing assembly's version. CloseSplashScreen releases any held image resource stream before
 * closing the window. A left-button press lets the user drag the window.
 */
using DevExpress.Xpf.Core;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLPresetPrint
{
    /// <summary>
    /// MLSplashScreenWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MLSplashScreenWindow : Window, ISplashScreen
    {
        #region -- Variable ----
        private System.Windows.Resources.StreamResourceInfo m_oStreamResourceInfo = null;
        #endregion

        #region -- Constructor ----
        public MLSplashScreenWindow()
        {
            // 2012.08.22 ロケールの設定
            Thread.CurrentThread.CurrentCulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentUICulture;

            // Culture is set before InitializeComponent so resources loaded while the XAML is
            // built resolve against the application's culture instead of this thread's default.
            InitializeComponent();
            tbVersion.Text = "Ver." + string.Format("{0}", Assembly.GetExecutingAssembly().GetName().Version);
        }
        #endregion

        #region -- Method ----
        public void Progress(double value)
        {
        }

        public void CloseSplashScreen()
        {
            // 画像関連のストリーム解放
            if (m_oStreamResourceInfo != null)
            {
                // The field is cleared after disposal so a second CloseSplashScreen call skips the
                // release and only closes.
                m_oStreamResourceInfo.Stream.Close();
                m_oStreamResourceInfo.Stream.Dispose();
                m_oStreamResourceInfo = null;
            }
            Close();
        }

        public void SetProgressState(bool isIndeterminate)
        {
        }

        /// <summary>
        /// SplashWindow の MouseLeftButtonDownイベントが発生した時、
        /// SplashWindow ドラッグ移動のためDragMove()を行う
        /// </summary>
        /// <param name="sender">SplashWindow</param>
        /// <param name="e">MouseLeftButtonDownイベントデータ</param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // WPF DragMove throws unless the left button is down, so the handler returns when the
            // button state is not Pressed.
            if (e.ButtonState != MouseButtonState.Pressed)
            {
                return;
            }

            this.DragMove();
        }
        #endregion
    }
}
