/*
 * Splash window shown during startup. The constructor copies the main UI thread's cultures onto
 * the thread that builds the window, then fills its text blocks from localized strings and from
 * the executing assembly's version. The window can be dragged with the left mouse button.
 * CloseSplashScreen closes and disposes any resource stream it holds before closing the window.
 */
using DevExpress.Xpf.Core;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Resources;

namespace TELRIVIA.MLV5.MLWatchSettingTool
{
    /// <summary>
    /// MLSplashScreenWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MLSplashScreenWindow : Window, ISplashScreen
    {
        private StreamResourceInfo m_oStreamResourceInfo;

        /// <summary>
        /// スプラッシュ画面を初期化します
        /// </summary>
        public MLSplashScreenWindow()
        {
            // OnStartup sets the dispatcher thread's cultures before the splash is shown, so
            // copying them here makes the localized strings below resolve in the same language as
            // the main application.
            System.Threading.Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

            this.InitializeComponent();

            this.txtApplicationName.Text = MLSplashScreenWindowString.ApplicationName;
            this.txtStartText.Text = MLSplashScreenWindowString.StartText;
            this.tbProductName.Text = MLSplashScreenWindowString.ProductName;
            this.txtCopyright.Text = MLSplashScreenWindowString.Copyright;

            // Version.ToString prints each component the assembly version defines, for example
            // major.minor.build.revision, after the "Ver." prefix.
            this.tbVersion.Text = "Ver." + string.Format("{0}", Assembly.GetExecutingAssembly().GetName().Version);

        }

        /// <summary>
        /// 進捗の通知（処理なし）
        /// </summary>
        /// <param name="value"></param>
        public void Progress(double value)
        {

        }

        /// <summary>
        /// [DXSplashScreen]起動中に表示する画面を閉じるメソッドです。
        /// </summary>
        public void CloseSplashScreen()
        {
            // Because the field is checked and then cleared, a repeated call skips the stream and
            // only closes the window.
            if (m_oStreamResourceInfo != null)
            {
                m_oStreamResourceInfo.Stream.Close();
                m_oStreamResourceInfo.Stream.Dispose();
                m_oStreamResourceInfo = null;
            }

            this.Close();
        }

        /// <summary>
        /// Progress Bar indeterminate
        /// </summary>
        /// <param name="isIndeterminate"></param>
        public void SetProgressState(bool isIndeterminate)
        {
        }

        #region eventhandler

        /// <summary>
        /// Handler for a left-button press on the window; DragMove throws unless the left button is
        /// pressed, and the state check below guards against that.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ButtonDown以外は対象外とする
            if (e.ButtonState != MouseButtonState.Pressed) return;
            // Window移動
            this.DragMove();
        }

        #endregion

    }
}
