/*
 * P/Invoke declarations for two User32.dll functions, GetDesktopWindow for the desktop window
 * handle and GetDC for a device context.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TELRIVIA.MLV5.Win32APIs
{
    public static class User32
    {
        [DllImport("User32.dll")]
        public static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// The argument is a window handle despite its name; passing IntPtr.Zero returns the device
        /// context for the whole screen.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr GetDC(IntPtr hdc);
    }
}
