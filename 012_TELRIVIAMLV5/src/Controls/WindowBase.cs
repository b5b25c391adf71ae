/*
 * Serves as the base for modal dialog windows. The constructor sets content sizing, centers the
 * window on its owner, hides it from the taskbar and applies a DevExpress theme. Once the native
 * window exists, OnSourceInitialized edits its style bits and adds a message hook, so both the
 * title-bar help button and F1 call Manager.App.ShowHelp with HelpId. The ShowDialog overloads
 * first make the loaded main window the owner, then map the result to EnumResult; two of them
 * report exceptions through an out parameter. The protected helpers look up resource strings, then
 * log exceptions and show an error message.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.Controls
{
    public class WindowBase : Window
    {
        /// <summary>
        /// The system command a window receives when its title-bar help button is pressed.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_CONTEXTHELP = 0xF180;

        /// <summary>
        /// OnSourceInitialized and OnPreviewKeyDown read this flag, so setting it before the window
        /// is shown decides the starting frame and whether F1 works.
        /// </summary>
        private bool m_bHelpButton = true;
        private string m_sHelpId = null;

        public WindowBase()
        {
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.WindowStartupLocation=WindowStartupLocation.CenterOwner;
            this.ShowInTaskbar = false;

            DevExpress.Xpf.Core.ThemeManager.SetThemeName(this, DevExpress.Xpf.Core.Theme.Office2019ColorfulName);
        }
        /// <summary>
        /// True maps to CanResizeWithGrip. The getter also returns true for CanMinimize and
        /// CanResize.
        /// </summary>
        public bool IsResizable
        {
            get { return this.ResizeMode != ResizeMode.NoResize; }
            set
            {
                if (value)
                {
                    this.ResizeMode = ResizeMode.CanResizeWithGrip;
                }
                else
                {
                    this.ResizeMode = ResizeMode.NoResize;
                }
            }
        }
        public string HelpId
        {
            get { return this.m_sHelpId; }
            set { this.m_sHelpId = value; }
        }
        /// <summary>
        /// The setter flips only the WS_EX_CONTEXTHELP bit on the current native window and keeps
        /// the other extended bits. It does not restore the system menu or the min and max boxes
        /// that OnSourceInitialized changed.
        /// </summary>
        public bool HelpButton
        {
            get { return this.m_bHelpButton; }
            set
            {
                var oWindow = new WindowInteropHelper(this);
                IntPtr hWnd = oWindow.Handle;

                uint new_val = GetWindowLong(hWnd, GWL_EXSTYLE);

                if (value)
                {
                    new_val |= (uint)WindowStyles.WS_EX_CONTEXTHELP;
                }
                else
                {
                    new_val &= ~(uint)WindowStyles.WS_EX_CONTEXTHELP;
                }

                SetWindowLong(hWnd, GWL_EXSTYLE, new_val);

                this.m_bHelpButton = value;
            }
        }

        /// <summary>
        /// DialogResult true gives OK; false or null both give Cancel.
        /// </summary>
        public EnumResult ShowDialog()
        {
            this.SetOwnerWindow();
            bool? bResult = base.ShowDialog();
            if (bResult == true)
                return EnumResult.OK;
            else
                return EnumResult.Cancel;
        }

        /// <summary>
        /// The owner argument is applied after SetOwnerWindow, so it overrides the main window;
        /// null keeps whatever SetOwnerWindow chose.
        /// </summary>
        public EnumResult ShowDialog(Window oOwner)
        {
            this.SetOwnerWindow();
            if (oOwner != null)
                this.Owner = oOwner;
            bool? bResult = base.ShowDialog();
            if (bResult == true)
                return EnumResult.OK;
            else
                return EnumResult.Cancel;
        }

        /// <summary>
        /// An exception from showing the dialog becomes Error with its message in sError; otherwise
        /// sError is empty.
        /// </summary>
        public EnumResult ShowDialog(out string sError)
        {
            try
            {
                sError = string.Empty;
                this.SetOwnerWindow();
                bool? bResult = base.ShowDialog();
                if (bResult == true)
                    return EnumResult.OK;
                else
                    return EnumResult.Cancel;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// Same as the string overload, but it returns the whole exception; oException is null on
        /// OK or Cancel.
        /// </summary>
        public EnumResult ShowDialog(out Exception oException)
        {
            try
            {
                oException = null;
                this.SetOwnerWindow();
                bool? bResult = base.ShowDialog();
                if (bResult == true)
                    return EnumResult.OK;
                else
                    return EnumResult.Cancel;
            }
            catch (Exception ex)
            {
                oException = ex;
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// Calls the base method first, so PreviewKeyDown handlers still run. Marking F1 handled
        /// stops it from reaching child controls.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            if (e.Key == Key.F1 && this.HelpButton)
            {
                TELRIVIA.MLV5.Manager.App.ShowHelp(this.HelpId);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The native handle first exists here. Without the help button this removes the system
        /// menu, so there is no icon or close box, and it adds the modal dialog frame. The
        /// context-help button appears in the title bar only with the system menu and without the
        /// minimize and maximize boxes.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            try
            {
                base.OnSourceInitialized(e);

                WindowInteropHelper wiHelper = new WindowInteropHelper(this);
                IntPtr hWnd = wiHelper.Handle;

                // With the help button, the minimize and maximize boxes are removed; without it,
                // the system menu is removed.
                uint new_val = GetWindowLong(hWnd, GWL_STYLE);

                if (this.HelpButton)
                {
                    new_val &= ~(uint)(WindowStyles.WS_MINIMIZEBOX | WindowStyles.WS_MAXIMIZEBOX);
                }
                else
                {
                    new_val &= ~(uint)WindowStyles.WS_SYSMENU;
                }
                SetWindowLong(hWnd, GWL_STYLE, new_val);

                new_val = GetWindowLong(hWnd, GWL_EXSTYLE);

                new_val |= (uint)WindowStyles.WS_EX_DLGMODALFRAME;

                if (this.HelpButton)
                {
                    new_val |= (uint)WindowStyles.WS_EX_CONTEXTHELP;
                }

                // The hook is added after the extended style is written, so WM_SYSCOMMAND from the
                // help button reaches HelpHook.
                SetWindowLong(hWnd, GWL_EXSTYLE, new_val);

                ((HwndSource)PresentationSource.FromVisual(this)).AddHook(this.HelpHook);
            }
            catch { }
        }

        /// <summary>
        /// A resource that is not a string becomes null before the escape conversion; FindResource
        /// throws when the key is missing.
        /// </summary>
        protected string GetString(string sKey)
        {
            return LibString.ConvertEscapeSequence(this.FindResource(sKey) as string);
        }

        /// <summary>
        /// Returns null when the resource text is empty or when formatting fails, for example a
        /// "{1}" placeholder with only one argument.
        /// </summary>
        protected string GetString(string sKey, params object[] oArgs)
        {
            string sValue = GetString(sKey);

            if (string.IsNullOrEmpty(sValue))
            {
                return null;
            }

            try
            {
                return string.Format(sValue, oArgs);
            }
            catch
            {
                return null;
            }
        }

        protected object GetResource(object oKey)
        {
            return this.FindResource(oKey);
        }

        /// <summary>
        /// If the text lookup throws, the text stays empty and only the exception message is shown.
        /// Otherwise the message is the resource text on one line, then the exception message.
        /// </summary>
        protected void ShowExceptionMessage(string sTextKey, Exception oException)
        {
            bool bShowMessageDone = false;
            string sText = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(sTextKey))
                {
                    sText = string.Empty;
                }
                else
                {
                    sText = this.GetString(sTextKey);
                }
            }
            catch
            {
                bShowMessageDone = false;
            }

            if (!bShowMessageDone)
            {
                System.Text.StringBuilder oStringBuilder = new System.Text.StringBuilder();

                if (!string.IsNullOrEmpty(sText))
                {
                    oStringBuilder.AppendLine(sText);
                }

                if (oException != null)
                {
                    oStringBuilder.Append(oException.Message);
                }

                MLV5.Controls.MessageBoxBase.ShowErrorLevelMessage(oStringBuilder.ToString(), MessageBoxButton.OK, null, "#AppName#");
            }
        }

        /// <summary>
        /// An empty key means the message has no leading text.
        /// </summary>
        protected void HandleException(Exception oException, bool bShowMessage = true)
        {
            this.HandleException("", oException, bShowMessage);
        }

        /// <summary>
        /// The exception is always logged, whether or not a message is shown.
        /// </summary>
        protected void HandleException(string sTextKey, Exception oException, bool bShowMessage)
        {
            Manager.App.OutputExceptionLog(oException);

            if (bShowMessage)
            {
                this.ShowExceptionMessage(sTextKey, oException);
            }
        }

        /// <summary>
        /// The main window becomes the owner only when it is loaded and is not this window, since a
        /// window cannot own itself.
        /// </summary>
        private void SetOwnerWindow()
        {
            Window oOwner = null;
            if (Manager.App != null)
            {
                if(Manager.App.MainWindow!=null)
                    oOwner = Manager.App.MainWindow;
            }

            if (oOwner != null && oOwner!=this&& oOwner.IsLoaded)
            {
                this.Owner = oOwner;
            }
        }

        /// <summary>
        /// Masks off the low four bits of wParam before comparing. Other messages pass through
        /// unhandled, and the return value is always zero.
        /// </summary>
        private IntPtr HelpHook(IntPtr hWnd, int nMessageId, IntPtr wParam, IntPtr lParam, ref bool bHandled)
        {
            if (nMessageId == WM_SYSCOMMAND)
            {
                if (((int)wParam & 0xFFF0) == SC_CONTEXTHELP)
                {
                    TELRIVIA.MLV5.Manager.App.ShowHelp(this.HelpId);
                    bHandled = true;
                }
            }

            return System.IntPtr.Zero;
        }

        /// <summary>
        /// Standard and extended styles share this enum, and some values overlap, such as WS_GROUP
        /// and WS_MINIMIZEBOX, or WS_EX_CONTROLPARENT and WS_TABSTOP. Combine each value only with
        /// the matching GWL_STYLE or GWL_EXSTYLE index.
        /// </summary>
        [Flags]
        enum WindowStyles : uint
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
            WS_EX_PALETTEWINDOW = (WS_EX_WINDOWEDGE | WS_EX_TOOLWINDOW | WS_EX_TOPMOST)
        }

        /// <summary>
        /// Indexes that GetWindowLong and SetWindowLong use to select the style or extended style
        /// value.
        /// </summary>
        private static readonly int GWL_STYLE = -16;
        private static readonly int GWL_EXSTYLE = -20;

        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern IntPtr SetParent(IntPtr hWnd, IntPtr hWndParent);

        /// <summary>
        /// Declared with uint so the style bits can be masked and combined without sign conversion.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern uint GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern uint SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

    }
}
