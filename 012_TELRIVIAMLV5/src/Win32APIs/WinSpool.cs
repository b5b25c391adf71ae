using System;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.Win32APIs
{
    /// <summary>
    /// winspool.drv（スプーラー）の API
    /// </summary>
    internal static class WinSpool
    {
        /// <summary>StartDocPrinter の DOC_INFO レベル</summary>
        public const int DOC_INFO_LEVEL_1 = 1;

        /// <summary>DocumentProperties のモード</summary>
        public const int DM_OUT_BUFFER = 2;
        /// <summary>
        /// Mode bits are combined with OR. For example, DM_IN_BUFFER | DM_IN_PROMPT | DM_OUT_BUFFER
        /// = 8 + 4 + 2 = 14 merges an input DEVMODE, shows the dialog and writes the result.
        /// </summary>
        public const int DM_IN_PROMPT = 4;
        public const int DM_IN_BUFFER = 8;

        /// <summary>DocumentProperties のダイアログ結果（OK）</summary>
        public const int IDOK = 1;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class DOC_INFO
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDocName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pOutputFile;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDataType;
        }

        /// <summary>
        /// SetLastError lets callers read Marshal.GetLastWin32Error after a false return. Each
        /// handle opened here must be released with ClosePrinter.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "OpenPrinterW", SetLastError = true, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);

        [DllImport("winspool.drv", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// level must be DOC_INFO_LEVEL_1 so the spooler reads the three fields in the order
        /// DOC_INFO declares them.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterW", SetLastError = true, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool StartDocPrinter(IntPtr hPrinter, int level, [In, MarshalAs(UnmanagedType.LPStruct)] DOC_INFO di);

        [DllImport("winspool.drv", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EndPagePrinter(IntPtr hPrinter);

        /// <summary>
        /// dwWritten can be less than dwCount, so one call may not send the whole buffer.
        /// </summary>
        [DllImport("winspool.drv", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, int dwCount, out int dwWritten);

        /// <summary>
        /// With fMode 0 this returns the DEVMODE size in bytes to allocate. With DM_IN_PROMPT it
        /// returns the dialog result, e.g. IDOK. A negative value means failure.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "DocumentPropertiesW", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int DocumentProperties(IntPtr hwnd, IntPtr hPrinter, string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode);
    }
}
