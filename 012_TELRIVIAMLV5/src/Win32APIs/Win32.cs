/*
 * Declares interop for the Win32 font dialog and two User32 calls. CHOOSEFONT mirrors the native
 * structure field by field in sequential layout, CHOOSEFONTFLAGS holds the CF_ bits for its Flags
 * field, and Comdlg32.ChooseFont takes the structure as a raw pointer. A caller therefore marshals
 * a filled CHOOSEFONT into unmanaged memory, calls ChooseFont, then reads the structure back. The
 * Unicode import binds the wide-character ChooseFontW, so the LOGFONT behind lpLogFont must use
 * wide characters.
 */
using System;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.Win32APIs
{
    // フォント情報
    // フォント名など
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct CHOOSEFONT
    {
        /// <summary>
        /// ChooseFont rejects the structure unless this equals its size, such as
        /// Marshal.SizeOf(typeof(CHOOSEFONT)).
        /// </summary>
        public int lStructSize;

        public IntPtr hwndOwner; // Handle
        public IntPtr hDC;// Handle
        public IntPtr lpLogFont; // LOGFONT
        /// <summary>
        /// Receives the chosen size in tenths of a point, so 120 means 12 points.
        /// </summary>
        public int iPointSize;
        public int Flags;

        public int rgbColors;
        public IntPtr lCustData; // LPARAM
        public IntPtr lpfnHook; // LPCFHOOKPROC
        [MarshalAs(UnmanagedType.LPWStr)]
        public String lpTemplateName;
        public IntPtr hInstance;// HINSTANCE

        [MarshalAs(UnmanagedType.LPWStr)]
        public String lpszStyle;

        public Int16 nFontType; // unsigned short
        /// <summary>
        /// Fills the two bytes after the 16-bit nFontType so nSizeMin starts on a four-byte
        /// boundary, as in the native layout.
        /// </summary>
        Int16 __MISSING_ALIGNMENT__;
        public Int32 nSizeMin;
        public Int32 nSizeMax;
    }

    [FlagsAttribute]
    public enum CHOOSEFONTFLAGS
    {
        CF_SCREENFONTS = 0x00000001,
        CF_PRINTERFONTS = 0x00000002,
        CF_BOTH = CF_SCREENFONTS | CF_PRINTERFONTS,
        CF_SHOWHELP = 0x00000004,
        CF_ENABLEHOOK = 0x00000008,
        CF_ENABLETEMPLATE = 0x00000010,
        CF_ENABLETEMPLATEHANDLE = 0x00000020,
        CF_INITTOLOGFONTSTRUCT = 0x00000040,
        CF_USESTYLE = 0x00000080,
        CF_EFFECTS = 0x00000100,
        CF_APPLY = 0x00000200,
        CF_ANSIONLY = 0x00000400,
        CF_SCRIPTSONLY = CF_ANSIONLY,
        CF_NOVECTORFONTS = 0x00000800,
        CF_NOOEMFONTS = CF_NOVECTORFONTS,
        CF_NOSIMULATIONS = 0x00001000,
        CF_LIMITSIZE = 0x00002000,
        CF_FIXEDPITCHONLY = 0x00004000,
        CF_WYSIWYG = 0x00008000,
        CF_FORCEFONTEXIST = 0x00010000,
        CF_SCALABLEONLY = 0x00020000,
        CF_TTONLY = 0x00040000,
        CF_NOFACESEL = 0x00080000,
        CF_NOSTYLESEL = 0x00100000,
        CF_NOSIZESEL = 0x00200000,
        CF_SELECTSCRIPT = 0x00400000,
        CF_NOSCRIPTSEL = 0x00800000,
        CF_NOVERTFONTS = 0x01000000,
        CF_INACTIVEFONTS = 0x02000000
    }

    public static class Comdlg32
    {
        // COMDLG32.DLLのChooseFont()関数のインポート
        [DllImport("comdlg32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool ChooseFont(IntPtr lpcf);
    }

    public static class User32
    {
        [DllImport("User32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("User32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr GetDC(IntPtr hdc);
    }
}
