using System;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.MLFileManager.Native
{
    /// <summary>
    /// ほかの MLFileManager ウィンドウ(プロセス)へ WM_COPYDATA で指示を送る Win32 API
    /// </summary>
    internal static class NativeMethods
    {
        public const int WM_COPYDATA = 0x004A;
        public const int WM_CLIPBOARDUPDATE = 0x031D;

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            // ANSI: the sender counts one byte a character (cbData = length + 1)
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool AddClipboardFormatListener(IntPtr hWnd);
    }
}
