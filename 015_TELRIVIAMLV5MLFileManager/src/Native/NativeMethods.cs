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

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpData;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
    }
}
