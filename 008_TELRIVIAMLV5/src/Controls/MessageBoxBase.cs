/*
 * Static helpers that show a modal WPF message box at a chosen severity. Each public method closes
 * any splash screen open through DXSplashScreen or SplashScreenManager, then passes its icon to
 * ShowMessage. ShowMessage picks an owner window, replaces the AppName placeholder with the
 * display caption, and makes the owner topmost for the duration of the dialog, restoring it
 * afterwards. When there is no visible main window, a hidden temporary window is created to own
 * the dialog and is closed once it returns.
 */
using DevExpress.Xpf.Core;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Controls
{
    public static class MessageBoxBase
    {
        /* -------------------------------------------------- */
        public static MessageBoxResult ShowNormalLevelMessage(string Text,
                                                              MessageBoxButton Button,
                                                              MessageBoxResult? DefaultResult = null,
                                                              string Caption = Const.AppName)
        {
            /* -------------------------------------------------- */
            // 1.SPLASH SCREEN
            /* -------------------------------------------------- */
            if (DXSplashScreen.IsActive == true)
            {
                // Both splash screen mechanisms are checked because a splash may be open through
                // either, and both are closed before the dialog is created.
                DXSplashScreen.Close();
            }

            /* -------------------------------------------------- */
            // 2.SPLASH SCREEN
            /* -------------------------------------------------- */
            if (SplashScreenManager.ActiveSplashScreens.Any() == true)
            {
                SplashScreenManager.CloseAll(false);
            }

            // MessageBoxImage.None shows no icon. The other levels differ from this one only in
            // the icon they pass.
            return ShowMessage(Text, Button, MessageBoxImage.None, DefaultResult, Caption);
        }

        /* -------------------------------------------------- */
        public static MessageBoxResult ShowInformationLevelMessage(string Text,
                                                                   MessageBoxButton Button,
                                                                   MessageBoxResult? DefaultResult = null,
                                                                   string Caption = Const.AppName)
        {
            /* -------------------------------------------------- */
            // 1.SPLASH SCREEN
            /* -------------------------------------------------- */
            if (DXSplashScreen.IsActive == true)
            {
                DXSplashScreen.Close();
            }

            /* -------------------------------------------------- */
            // 2.SPLASH SCREEN
            /* -------------------------------------------------- */
            if (SplashScreenManager.ActiveSplashScreens.Any() == true)
            {
                SplashScreenManager.CloseAll(false);
            }

            // Asterisk is the same enum value as MessageBoxImage.Information.
            return ShowMessage(Text, Button, MessageBoxImage.Asterisk, DefaultResult, Caption);
        }

        /* -------------------------------------------------- */
        public static MessageBoxResult ShowQuestionLevelMessage(string Text,
                                                                MessageBoxButton Button,
                                                                MessageBoxResult? DefaultResult = null,
                                                                string Caption = Const.AppName)
        {
            /* -------------------------------------------------- */
            // 1.SPLASH SCREEN
            /* -------------------------------------------------- */
            if (DXSplashScreen.IsActive == true)
            {
                DXSplashScreen.Close();
            }

            /* -------------------------------------------------- */
            // 2.SPLASH SCREEN
            /* -------------------------------------------------- */
            if (SplashScreenManager.ActiveSplashScreens.Any() == true)
            {
                SplashScreenManager.CloseAll(false);
            }

            // Question shows the question-mark icon; the buttons come entirely from the caller.
            return ShowMessage(Text, Button, MessageBoxImage.Question, DefaultResult, Caption);
        }

        /* -------------------------------------------------- */
        public static MessageBoxResult ShowWarnningLevelMessage(string Text,
                                                                    MessageBoxButton Button,
                                                                    MessageBoxResult? DefaultResult = null,
                                                                    string Caption = Const.AppName)
        {
            /* -------------------------------------------------- */
            // 1.SPLASH SCREEN
            /* -------------------------------------------------- */
            if (DXSplashScreen.IsActive == true)
            {
                DXSplashScreen.Close();
            }

            /* -------------------------------------------------- */
            // 2.SPLASH SCREEN
            /* -------------------------------------------------- */
            if (SplashScreenManager.ActiveSplashScreens.Any() == true)
            {
                SplashScreenManager.CloseAll(false);
            }

            // Exclamation is the same enum value as MessageBoxImage.Warning; ListBoxEditBase uses
            // this level for validation errors.
            return ShowMessage(Text, Button, MessageBoxImage.Exclamation, DefaultResult, Caption);
        }

        /* -------------------------------------------------- */
        public static MessageBoxResult ShowErrorLevelMessage(string Text,
                                                                    MessageBoxButton Button,
                                                                    MessageBoxResult? DefaultResult = null,
                                                                    string Caption = Const.AppName)
        {
            /* -------------------------------------------------- */
            // 1.SPLASH SCREEN
            /* -------------------------------------------------- */
            if (DXSplashScreen.IsActive == true)
            {
                DXSplashScreen.Close();
            }

            /* -------------------------------------------------- */
            // 2.SPLASH SCREEN
            /* -------------------------------------------------- */
            if (SplashScreenManager.ActiveSplashScreens.Any() == true)
            {
                SplashScreenManager.CloseAll(false);
            }

            // Hand is the same enum value as MessageBoxImage.Error.
            return ShowMessage(Text, Button, MessageBoxImage.Hand, DefaultResult, Caption);
        }

        /* -------------------------------------------------- */
        private static MessageBoxResult ShowMessage(string Text,
                                                        MessageBoxButton Button,
                                                        MessageBoxImage Image,
                                                        MessageBoxResult? DefaultResult,
                                                        string Caption)
        {
            /* -------------------------------------------------- */

            Window oTemporaryWindow = null;
            // oTemporaryWindow is non-null only when a placeholder owner was created, which tells
            // the finally block to close it; oWindow is the owner actually passed to
            // MessageBox.Show.
            Window oWindow = null;
            // Set only when this method itself turned Topmost on, so a window that was already
            // topmost keeps that state after the dialog.
            bool needTopmostReset = false;

            try
            {
                /* -------------------------------------------------- */
                // Owner
                /* -------------------------------------------------- */
                if (Application.Current.MainWindow == null
                    || Application.Current.MainWindow.IsVisible == false)
                {
                    // With no main window, or a hidden one, the owner is a zero-sized,
                    // transparent, borderless, minimized window with no taskbar entry.
                    oTemporaryWindow = new Window();
                    
                    oTemporaryWindow.Width = 0;
                    oTemporaryWindow.Height = 0;
                    oTemporaryWindow.ShowInTaskbar = false;
                    oTemporaryWindow.WindowStyle = WindowStyle.None;
                    oTemporaryWindow.AllowsTransparency = true;
                    oTemporaryWindow.WindowState = WindowState.Minimized;
                    oTemporaryWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    oTemporaryWindow.Background = Brushes.Transparent;

                    // Show creates the native window that an owner needs, and collapsing it
                    // straight afterwards keeps it out of sight.
                    oTemporaryWindow.Show();
                    oTemporaryWindow.Visibility = Visibility.Collapsed;

                    oWindow = oTemporaryWindow;
                }
                else
                {
                    if (Application.Current.Windows != null)
                    {
                        // The first active window of the application becomes the owner; if none is
                        // active, the main window is used.
                        foreach (Window oFocusWindow in Application.Current.Windows)
                        {
                            if (oFocusWindow.IsActive == true)
                            {
                                oWindow = oFocusWindow;
                                break;
                            }
                        }
                    }

                    if (oWindow == null)
                    {
                        oWindow = Application.Current.MainWindow;
                    }
                }
                /* -------------------------------------------------- */
                // Caption
                /* -------------------------------------------------- */
                string sCaption = Caption;
                // Only the exact placeholder is replaced; any other caption, including an empty
                // one, is shown as given.
                if (sCaption == Const.AppName)
                {
                    sCaption = MLWatchLibrary.Application.Const.MLWatchSettingToolDisplayName;
                }

                /* -------------------------------------------------- */
                // Activate
                /* -------------------------------------------------- */
                oWindow.Activate();

                // Topmost is turned on only if it was off, and the finally block turns it back
                // off.
                if (oWindow.Topmost == false)
                {
                    needTopmostReset = true;
                    oWindow.Topmost = true;
                }

                /* -------------------------------------------------- */
                // Show
                /* -------------------------------------------------- */
                if (DefaultResult!=null)
                {
                    // With a DefaultResult the overload that sets the default button is used; with
                    // null, MessageBox.Show picks the default itself.
                    return MessageBox.Show(oWindow, Text, sCaption, Button, Image, DefaultResult.Value);
                }
                return MessageBox.Show(oWindow, Text, sCaption, Button, Image);
            }
            finally
            {
                // The finally block runs after the dialog closes or when anything above throws, so
                // Topmost and the temporary window are undone in both cases.
                if (needTopmostReset == true && oWindow != null)
                {
                    oWindow.Topmost = false;
                }

                if (oTemporaryWindow != null)
                {
                    oTemporaryWindow.Close();
                }
            }
        }
        /* -------------------------------------------------- */
        public static class Const
        {
            /// <summary>
            /// Default Caption of every public method. ShowMessage swaps it for the display name,
            /// so any other caption a caller passes is kept.
            /// </summary>
            public const string AppName = "#AppName#";
        }
        /* -------------------------------------------------- */
    }
}
