/*
 * Shows WPF message boxes at five icon levels (none, information, question, warning, error)
 * through one shared private routine. Each public entry point first closes any open DevExpress
 * splash screens, then calls ShowMessage with its icon. ShowMessage picks or creates an owner
 * window, makes it topmost for the duration of the modal dialog, and restores that state in a
 * finally block. A caption equal to the Const.AppName marker is swapped for App.Name before
 * display.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using static TELRIVIA.MLV5.Manager;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Controls
{
    public static class MessageBoxBase
    {
        #region MessageBox
        public static MessageBoxResult ShowNormalLevelMessage(
               string Text,
               MessageBoxButton Button = MessageBoxButton.OK,
               MessageBoxResult? DefaultResult = null,
               string Caption = Const.AppName)

        {
            // LoadingSplashScreen 종료 
            if (DXSplashScreen.IsActive) DXSplashScreen.Close();
            // Splash screens are closed before the dialog opens, first the DXSplashScreen one and
            // then any managed by SplashScreenManager, so the modal box is not left behind them.
            if (SplashScreenManager.ActiveSplashScreens.Any()) SplashScreenManager.CloseAll(false);

            // Only the icon differs between the public methods; ShowQuestionLevelMessage alone
            // defaults to Yes/No buttons.
            return ShowMessage(Text, Button, MessageBoxImage.None, DefaultResult, Caption);
        }
        public static MessageBoxResult ShowInformationLevelMessage(
                string Text,
                MessageBoxButton Button = MessageBoxButton.OK,
                MessageBoxResult? DefaultResult = null,
                string Caption = Const.AppName)

        {
            // LoadingSplashScreen 종료 
            if (DXSplashScreen.IsActive) DXSplashScreen.Close();
            if (SplashScreenManager.ActiveSplashScreens.Any()) SplashScreenManager.CloseAll(false);

            return ShowMessage(Text, Button, MessageBoxImage.Information, DefaultResult, Caption);
        }
        public static MessageBoxResult ShowQuestionLevelMessage(
                      string Text,
                      MessageBoxButton Button = MessageBoxButton.YesNo,
                      MessageBoxResult? DefaultResult = null,
                      string Caption = Const.AppName)

        {
            // LoadingSplashScreen 종료 
            if (DXSplashScreen.IsActive) DXSplashScreen.Close();
            if (SplashScreenManager.ActiveSplashScreens.Any()) SplashScreenManager.CloseAll(false);

            return ShowMessage(Text, Button, MessageBoxImage.Question, DefaultResult, Caption);
        }
        public static MessageBoxResult ShowWarnningLevelMessage(
                      string Text,
                      MessageBoxButton Button = MessageBoxButton.OK,
                      MessageBoxResult? DefaultResult = null,
                      string Caption = Const.AppName)

        {
            // LoadingSplashScreen 종료 
            if (DXSplashScreen.IsActive) DXSplashScreen.Close();
            if (SplashScreenManager.ActiveSplashScreens.Any()) SplashScreenManager.CloseAll(false);

            return ShowMessage(Text, Button, MessageBoxImage.Warning, DefaultResult, Caption);
        }
        public static MessageBoxResult ShowErrorLevelMessage(
                      string Text,
                      MessageBoxButton Button = MessageBoxButton.OK,
                      MessageBoxResult? DefaultResult = null,
                      string Caption = Const.AppName)

        {
            // LoadingSplashScreen 종료 
            if (DXSplashScreen.IsActive) DXSplashScreen.Close();
            if (SplashScreenManager.ActiveSplashScreens.Any()) SplashScreenManager.CloseAll(false);

            return ShowMessage(Text, Button, MessageBoxImage.Error, DefaultResult, Caption);
        }
        /// <summary>
        /// Returns whatever MessageBox.Show returns; the finally block runs on both the normal and
        /// the exception path, so the topmost flag and the temporary owner are always cleaned up.
        /// </summary>
        private static MessageBoxResult ShowMessage(
                      string Text,
                      MessageBoxButton Button,
                      MessageBoxImage Image,
                      MessageBoxResult? DefaultResult,
                      string Caption)
        {
            // Holds a window only when this method created it, so finally knows whether to close
            // it.
            Window _owner = null;
            // The window actually passed to MessageBox.Show, whether it was created here or found
            // among the open windows.
            Window _ownerManual = null;
            // True only when this method switched Topmost on, so an owner that was already topmost
            // keeps that setting afterwards.
            bool _lastTopmost = false;

            try
            {

                if (Application.Current.MainWindow == null || Application.Current.MainWindow.IsVisible == false)
                {
                    _owner = new Window();
                    _owner.Width = 0;
                    _owner.Height = 0;
                    _owner.ShowInTaskbar = false; // 작업표시줄 미표시
                    _owner.WindowStyle = WindowStyle.None; // 하면 최대화 표시 안됨
                    _owner.AllowsTransparency = true;
                    _owner.WindowState = WindowState.Minimized;
                    _owner.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    _owner.Background = Brushes.Transparent;
                    _owner.Show();
                    _owner.Visibility = Visibility.Collapsed;
                    _ownerManual = _owner;
                }
                else
                {
                    if (Application.Current.Windows != null)
                    {
                        // Takes the first window that reports IsActive, so the dialog attaches to
                        // whatever window the user is currently in.
                        foreach (Window wd in Application.Current.Windows)
                        {
                            if (wd.IsActive)
                            {
                                _ownerManual = wd;
                                break;
                            }
                        }
                    }

                    // If no window is active, for example when the app is in the background, it
                    // falls back to the main window.
                    if (_ownerManual == null)
                    {
                        _ownerManual = Application.Current.MainWindow;
                    }
                }


                // Compares string contents, so any caller that passes the default marker caption
                // gets the application name instead.
                if (Caption == Const.AppName)
                {
                    Caption = App.Name;
                }

                _ownerManual.Activate();

                // Raises the owner to topmost so the modal box cannot open hidden behind other
                // applications.
                if (_ownerManual.Topmost == false)
                {
                    _lastTopmost = true;
                    _ownerManual.Topmost = true; // 최상단
                }

                // The overload with a default result is used only when one was supplied; otherwise
                // MessageBox.Show chooses the default button itself.
                if(DefaultResult != null)
                    return MessageBox.Show(_ownerManual, Text, Caption, Button, Image, DefaultResult.Value);

                return MessageBox.Show(_ownerManual, Text, Caption, Button, Image);
            }
            finally
            {
                if (_lastTopmost && _ownerManual != null)
                    _ownerManual.Topmost = false;

                if (_owner != null)
                    _owner.Close(); // 닫기
            }
        }

        #endregion
        public static class Const
        {
            /// <summary>
            /// Serves as a marker default for the Caption parameters. It must be a const to be
            /// allowed as an optional-parameter value, and ShowMessage replaces it at run time.
            /// </summary>
            public const string AppName = "#AppName#";
        }
    }
}
