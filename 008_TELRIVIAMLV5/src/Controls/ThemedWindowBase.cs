/*
 * A base class for modal dialogs. The constructor sizes the window to its content, centres it on
 * its owner, hides it from the taskbar, applies the Office2019Colorful theme and leaves only a
 * Close button. Once the native handle exists, OnSourceInitialized rewrites the Win32 window
 * styles and installs a message hook, so the title-bar help button and the F1 key both open help
 * for HelpId. The ShowDialog overloads set the owner to the loaded main window and map the dialog
 * result to EnumResult. Resource-string and exception-message helpers are provided for derived
 * windows.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;
using System.Runtime.InteropServices;
using DevExpress.Xpf.Core;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Controls
{
    public class ThemedWindowBase : ThemedWindow
    {
        /// <summary>
        /// Mixes normal and extended style bits in one enum, and some names share a value, such as
        /// WS_GROUP and WS_MINIMIZEBOX. Which meaning applies depends on whether the value is used
        /// with GWL_STYLE or GWL_EXSTYLE.
        /// </summary>
        [Flags]
        private enum WindowStyles : uint
        {
            WS_OVERLAPPED = 0x00000000,
            WS_POPUP = 0x80000000,
            WS_CHILD = 0x40000000,
            WS_MINIMIZE = 0x20000000,
            WS_VISIBLE = 0x10000000,
            WS_DISABLED = 0x08000000,
            WS_CLIPSIBLINGS = 0x04000000,
            WS_CLIPCHILDREN = 0x02000000,
            WS_MAXIMIZE = 0x01000000,
            WS_BORDER = 0x00800000,
            WS_DLGFRAME = 0x00400000,
            WS_VSCROLL = 0x00200000,
            WS_HSCROLL = 0x00100000,
            WS_SYSMENU = 0x00080000,
            WS_THICKFRAME = 0x00040000,
            WS_GROUP = 0x00020000,
            WS_TABSTOP = 0x00010000,

            WS_MINIMIZEBOX = 0x00020000,
            WS_MAXIMIZEBOX = 0x00010000,

            WS_CAPTION = WS_BORDER | WS_DLGFRAME,
            WS_TILED = WS_OVERLAPPED,
            WS_ICONIC = WS_MINIMIZE,
            WS_SIZEBOX = WS_THICKFRAME,
            WS_TILEDWINDOW = WS_OVERLAPPEDWINDOW,

            WS_OVERLAPPEDWINDOW = WS_OVERLAPPED | WS_CAPTION | WS_SYSMENU | WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX,
            WS_POPUPWINDOW = WS_POPUP | WS_BORDER | WS_SYSMENU,
            WS_CHILDWINDOW = WS_CHILD,

            //Extended Window Styles

            WS_EX_DLGMODALFRAME = 0x00000001,
            WS_EX_NOPARENTNOTIFY = 0x00000004,
            WS_EX_TOPMOST = 0x00000008,
            WS_EX_ACCEPTFILES = 0x00000010,
            WS_EX_TRANSPARENT = 0x00000020,

            WS_EX_MDICHILD = 0x00000040,
            WS_EX_TOOLWINDOW = 0x00000080,
            WS_EX_WINDOWEDGE = 0x00000100,
            WS_EX_CLIENTEDGE = 0x00000200,
            WS_EX_CONTEXTHELP = 0x00000400,

            WS_EX_RIGHT = 0x00001000,
            WS_EX_LEFT = 0x00000000,
            WS_EX_RTLREADING = 0x00002000,
            WS_EX_LTRREADING = 0x00000000,
            WS_EX_LEFTSCROLLBAR = 0x00004000,
            WS_EX_RIGHTSCROLLBAR = 0x00000000,

            WS_EX_CONTROLPARENT = 0x00010000,
            WS_EX_STATICEDGE = 0x00020000,
            WS_EX_APPWINDOW = 0x00040000,

            WS_EX_OVERLAPPEDWINDOW = (WS_EX_WINDOWEDGE | WS_EX_CLIENTEDGE),
            WS_EX_PALETTEWINDOW = (WS_EX_WINDOWEDGE | WS_EX_TOOLWINDOW | WS_EX_TOPMOST),
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern IntPtr SetParent(IntPtr hWnd, IntPtr hWndParent);

        /// <summary>
        /// GetWindowLong and SetWindowLong read and write the style word selected by the index:
        /// GWL_STYLE (-16) for normal styles, GWL_EXSTYLE (-20) for extended ones.
        /// </summary>
        [DllImport("user32.dll")]
        static extern UInt32 GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern UInt32 SetWindowLong(IntPtr hWnd, int nIndex, UInt32 dwNewLong);

        static readonly int GWL_STYLE = (-16);
        static readonly int GWL_EXSTYLE = (-20);
        /// <summary>
        /// HelpHook masks off the low four bits of wParam before comparing it with SC_CONTEXTHELP,
        /// as the Win32 rules for system commands require.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_CONTEXTHELP = 0xF180;

        private string m_sHelpId;
        /// <summary>
        /// Defaults to true, so the help button is added when the window is created and F1 opens
        /// help unless a caller turns it off.
        /// </summary>
        private bool m_bHelpButton = true;
        public ThemedWindowBase()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            ThemeManager.SetThemeName(this, Theme.Office2019ColorfulName);
            Padding = new Thickness(0, 0, 0, 0);
            ControlBoxButtonSet = DevExpress.Xpf.Core.ControlBoxButtons.Close;
        }

        /// <summary>
        /// The getter counts every mode other than NoResize as resizable, so CanMinimize also reads
        /// as true. The setter only ever chooses CanResizeWithGrip or NoResize.
        /// </summary>
        public bool IsResizable
        {
            get
            {
                return ResizeMode != ResizeMode.NoResize;
            }
            set
            {
                if (value)
                {
                    ResizeMode = ResizeMode.CanResizeWithGrip;
                }
                else
                {
                    ResizeMode = ResizeMode.NoResize;
                }
            }
        }

        public string HelpId
        {
            get { return m_sHelpId; }
            set { m_sHelpId = value; }
        }

        /// <summary>
        /// The setter edits the extended style of the current handle directly. OnSourceInitialized
        /// also reads the stored flag, so a value set before the window exists is still applied
        /// when the handle is created.
        /// </summary>
        public bool HelpButton
        {
            get { return m_bHelpButton; }
            set
            {
                IntPtr hWnd = new WindowInteropHelper(this).Handle;
                UInt32 dWinStyle = GetWindowLong(hWnd, GWL_EXSTYLE);
                if (value)
                {
                    dWinStyle = dWinStyle | (UInt32)WindowStyles.WS_EX_CONTEXTHELP;
                }
                else
                {
                    // Complementing the single flag clears only the context-help bit and keeps
                    // every other extended style.
                    dWinStyle = dWinStyle & (UInt32)~WindowStyles.WS_EX_CONTEXTHELP;
                }

                SetWindowLong(hWnd, GWL_EXSTYLE, dWinStyle);
                m_bHelpButton = value;
            }
        }

        /// <summary>
        /// A DialogResult of true maps to OK, while false or null (for example, closing with the
        /// Close button) maps to Cancel.
        /// </summary>
        public EnumResult ShowDialog()
        {
            SetOwnerWindow();
            return base.ShowDialog().GetValueOrDefault() ? EnumResult.OK : EnumResult.Cancel;
        }

        /// <summary>
        /// An owner passed in replaces the main window chosen by SetOwnerWindow; a null owner keeps
        /// that choice.
        /// </summary>
        public EnumResult ShowDialog(Window oOwner)
        {
            SetOwnerWindow();
            if (oOwner != null)
            {
                Owner = oOwner;
            }
            return base.ShowDialog().GetValueOrDefault() ? EnumResult.OK : EnumResult.Cancel;
        }

        /// <summary>
        /// Any exception thrown while showing the dialog is reported as EnumResult.Error with its
        /// message; on success sError is empty.
        /// </summary>
        public EnumResult ShowDialog(out string sError)
        {
            try
            {
                sError = string.Empty;
                SetOwnerWindow();
                return base.ShowDialog().GetValueOrDefault() ? EnumResult.OK : EnumResult.Cancel;
            }
            catch (Exception oException)
            {
                sError = oException.Message;
                return EnumResult.Error;
            }
        }

        public EnumResult ShowDialog(out Exception oException)
        {
            try
            {
                oException = null;
                SetOwnerWindow();
                return base.ShowDialog().GetValueOrDefault() ? EnumResult.OK : EnumResult.Cancel;
            }
            catch (Exception oCatchException)
            {
                oException = oCatchException;
                return EnumResult.Error;
            }
        }
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // The base handler runs first, and F1 is consumed only when the help button is
            // enabled.
            if (e.Key == Key.F1 && HelpButton)
            {
                ShowHelp(HelpId);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The handle is available only after base.OnSourceInitialized. The window then loses its
        /// caption bits and gains a modal dialog frame plus, if enabled, the help button before the
        /// hook is added. Any failure here is swallowed, leaving the window with whatever styles
        /// were already applied.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            try
            {
                base.OnSourceInitialized(e);
                WindowInteropHelper oWindowHelper = new WindowInteropHelper(this);
                IntPtr hWnd = new WindowInteropHelper(this).Handle;
                UInt32 dWinStyle = GetWindowLong(hWnd, GWL_STYLE);
                dWinStyle = dWinStyle & ~((UInt32)(WindowStyles.WS_CAPTION));
                SetWindowLong(hWnd, GWL_STYLE, dWinStyle);
                dWinStyle = GetWindowLong(hWnd, GWL_EXSTYLE);
                dWinStyle = dWinStyle | (UInt32)WindowStyles.WS_EX_DLGMODALFRAME;
                if (HelpButton)
                {
                    dWinStyle = dWinStyle | (UInt32)WindowStyles.WS_EX_CONTEXTHELP;
                }
                SetWindowLong(hWnd, GWL_EXSTYLE, dWinStyle);
                ((HwndSource)PresentationSource.FromVisual(this)).AddHook(HelpHook);
            }
            catch
            {

            }
        }

        /// <summary>
        /// FindResource throws when the key is missing; a resource that is not a string reaches
        /// ConvertEscapeSequence as null.
        /// </summary>
        protected string GetString(string sKey)
        {
            return LibString.ConvertEscapeSequence(FindResource(sKey) as string);
        }

        /// <summary>
        /// Returns null when the format string is null or empty, or when string.Format throws, for
        /// instance when a placeholder index exceeds the number of arguments.
        /// </summary>
        protected string GetString(string sKey, params object[] oArgs)
        {
            string sFormat = GetString(sKey);
            if (string.IsNullOrEmpty(sFormat))
            {
                return null;
            }
            try
            {
                return string.Format(sFormat, oArgs);
            }
            catch
            {
                return null;
            }
        }

        protected object GetResource(object oKey)
        {
            return FindResource(oKey);
        }

        /// <summary>
        /// The message has the looked-up text on its own line, if there is any, followed by the
        /// exception message. A key lookup that throws leaves the text empty.
        /// </summary>
        protected void ShowExceptionMessage(string sTextKey, Exception oException)
        {
            bool bSecceeded = false;
            string sText = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(sTextKey))
                {
                    sText = string.Empty;
                }
                else
                {
                    sText = GetString(sTextKey);
                }
            }
            catch
            {
                bSecceeded = false;
            }

            if (!bSecceeded)
            {
                System.Text.StringBuilder sbText = new System.Text.StringBuilder();
                if (!string.IsNullOrEmpty(sText))
                {
                    sbText.AppendLine(sText);
                }
                if (oException != null)
                {
                    sbText.Append(oException.Message);
                }
                MessageBoxBase.ShowErrorLevelMessage(sbText.ToString(), MessageBoxButton.OK);
            }
        }

        protected void HandleException(Exception oException, bool bShowMessage = true)
        {
            HandleException("", oException, bShowMessage);
        }

        /// <summary>
        /// Nothing happens unless bShowMessage is true.
        /// </summary>
        protected void HandleException(string sTextKey, Exception oException, bool bShowMessage)
        {
            if (bShowMessage)
            {
                ShowExceptionMessage(sTextKey, oException);
            }
        }
        /// <summary>
        /// The main window becomes the owner only if it exists, is not this window and is loaded;
        /// otherwise Owner is left unchanged.
        /// </summary>
        private void SetOwnerWindow()
        {
            Window oMainWindow = null;
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                oMainWindow = Application.Current.MainWindow;
            }
            if (oMainWindow != null && oMainWindow != this && oMainWindow.IsLoaded)
            {
                Owner = oMainWindow;
            }
        }
        /// <summary>
        /// A failure to open help is shown as a warning containing the exception message instead of
        /// being thrown.
        /// </summary>
        private void ShowHelp(string helpID)
        {
            try
            {
                HelpInfo.ShowHelp(helpID);
            }
            catch (Exception oException)
            {
                MessageBoxBase.ShowWarnningLevelMessage(string.Format(MLWatchUILibrary.String.Resource.ApplicationHelpShowFailedMessage, oException.Message), MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// Always returns zero. Marking the context-help system command as handled keeps it from
        /// reaching default processing after help has been shown.
        /// </summary>
        private IntPtr HelpHook(IntPtr hWnd, int nMessageId, IntPtr wParam, IntPtr lParam, ref bool bHandled)
        {
            if (nMessageId == WM_SYSCOMMAND && ((int)wParam & 0xFFF0) == SC_CONTEXTHELP)
            {
                ShowHelp(HelpId);
                bHandled = true;
            }
            return IntPtr.Zero;
        }
    }
}
