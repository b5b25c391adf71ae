/*
 * Splash window shown by DXSplashScreen while startup runs. The thread that constructs it takes
 * the cultures of the application's dispatcher thread before loading its XAML, so its text matches
 * the main UI. It then displays the executing assembly's version. The ISplashScreen members let
 * DXSplashScreen close it, and progress calls have no effect. Dragging with the left button moves
 * the window.
 */
using DevExpress.Xpf.Core;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLDesign
{
    /// <summary>
    /// スプラッシュ画面
    /// </summary>
    public partial class MLSplashScreenWindow : Window, ISplashScreen
    {
        private System.Windows.Resources.StreamResourceInfo m_oStreamResourceInfo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MLSplashScreenWindow()
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

            InitializeComponent();
            this.tbVersion.Text = "Ver." + string.Format("{0}", Assembly.GetExecutingAssembly().GetName().Version);

        }

        #region ISplashScreen メンバ

        /// <summary>
        /// プログレスバー処理
        /// </summary>
        public void Progress(double value)
        {
        }

        /// <summary>
        /// スプラッシュスクリーンウィンドウを閉じる
        /// </summary>
        public void CloseSplashScreen()
        {
            // Releases the resource stream if one is held before closing the window.
            if (m_oStreamResourceInfo != null)
            {
                m_oStreamResourceInfo.Stream.Close();
                m_oStreamResourceInfo.Stream.Dispose();
                m_oStreamResourceInfo = null;
            }

            this.Close();
        }

        /// <summary>
        /// プログレス表示状態
        /// </summary>
        public void SetProgressState(bool isIndeterminate)
        {
        }

        #endregion ISplashScreen メンバ

        #region - イベント処理 -
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be pressed, so the call is skipped otherwise.
            if (e.ButtonState != MouseButtonState.Pressed)
            {
                return;
            }

            this.DragMove();
        }
        #endregion - イベント処理 -
    }
}
