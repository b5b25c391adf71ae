using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using TELRIVIA.MLV5.MLFileManagerService.Interops;

namespace TELRIVIA.MLV5.MLFileManagerService.Notifications
{
    /// <summary>
    /// A notice shown in the logged-on user's session (the service itself has no desktop).
    /// </summary>
    public class ToastNotification
    {
        private const uint MB_ICONINFORMATION = 0x00000040;

        protected string Title { get; }
        protected string Message { get; }

        public ToastNotification(string title, string message)
        {
            Title = title ?? string.Empty;
            Message = message ?? string.Empty;
        }

        /// <summary>
        /// Shows the notice in the active console session and returns at once.
        /// </summary>
        public void Execute(out Exception exception)
        {
            exception = null;
            try
            {
                Send(MB_ICONINFORMATION, false);
            }
            catch (Exception ex)
            {
                exception = ex;
            }
        }

        /// <summary>
        /// Sends the message to the active console session; with wait, returns the button the user pressed.
        /// </summary>
        protected int Send(uint style, bool wait)
        {
            if (!Interop.WTSSendMessage(IntPtr.Zero, Interop.WTSGetActiveConsoleSessionId(), Title, Title.Length * 2, Message, Message.Length * 2, style, 0, out int response, wait))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            return response;
        }
    }
}
