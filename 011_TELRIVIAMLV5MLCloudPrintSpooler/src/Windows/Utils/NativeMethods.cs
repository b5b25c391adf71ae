using System;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.MLCloudPrintSpooler.Windows.Utils
{
    /// <summary>
    /// WM_COPYDATA で渡すデータ（lpData は ANSI 文字列）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        /// <summary>
        /// Marshalled as an ANSI string whatever the struct's CharSet says, so cbData must count
        /// ANSI bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpData;
    }

    /// <summary>
    /// Win32 API
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// A null class name matches any class. A zero child-after handle starts from the first
        /// top-level window.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindowEx(IntPtr hWndParent, IntPtr hWndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);
    }
}
