using System;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.Win32APIs
{
    /// <summary>
    /// GDI32 の API と構造体（フォントの列挙・作成・計測と文字列描画）
    /// </summary>
    public static class GDI32
    {
        #region 列挙型

        /// <summary>
        /// LOGFONT の文字セット
        /// </summary>
        public enum LogFontCharSet : byte
        {
            /// <summary>
            /// The byte base type keeps lfCharSet one byte wide, as in the native LOGFONTW. A wider
            /// type would shift every field after it.
            /// </summary>
            ANSI_CHARSET = 0,
            DEFAULT_CHARSET = 1,
            SYMBOL_CHARSET = 2,
            MAC_CHARSET = 77,
            SHIFTJIS_CHARSET = 128,
            HANGEUL_CHARSET = 129,
            JOHAB_CHARSET = 130,
            GB2312_CHARSET = 134,
            CHINESEBIG5_CHARSET = 136,
            GREEK_CHARSET = 161,
            TURKISH_CHARSET = 162,
            VIETNAMESE_CHARSET = 163,
            HEBREW_CHARSET = 177,
            ARABIC_CHARSET = 178,
            BALTIC_CHARSET = 186,
            RUSSIAN_CHARSET = 204,
            THAI_CHARSET = 222,
            EASTEUROPE_CHARSET = 238,
            OEM_CHARSET = 255,
        }

        /// <summary>
        /// フォントの太さ
        /// </summary>
        public enum FontWeight : int
        {
            /// <summary>
            /// An int base type because the native lfWeight is a 32-bit LONG. Values step by
            /// hundreds from 0 to 900, e.g. FW_BOLD is 700.
            /// </summary>
            FW_DONTCARE = 0,
            FW_THIN = 100,
            FW_EXTRALIGHT = 200,
            FW_LIGHT = 300,
            FW_NORMAL = 400,
            FW_MEDIUM = 500,
            FW_SEMIBOLD = 600,
            FW_BOLD = 700,
            FW_EXTRABOLD = 800,
            FW_HEAVY = 900,
        }

        /// <summary>
        /// 出力精度
        /// </summary>
        public enum FontPrecision : byte
        {
            OUT_DEFAULT_PRECIS = 0,
        }

        /// <summary>
        /// クリッピング精度
        /// </summary>
        public enum FontClipPrecision : byte
        {
            CLIP_DEFAULT_PRECIS = 0,
        }

        /// <summary>
        /// 出力品質
        /// </summary>
        public enum FontQuality : byte
        {
            DEFAULT_QUALITY = 0,
            NONANTIALIASED_QUALITY = 3,
        }

        /// <summary>
        /// ピッチとファミリ
        /// </summary>
        public enum FontPitchAndFamily : byte
        {
            DEFAULT_PITCH = 0,
        }

        /// <summary>
        /// BitBlt のラスタオペレーション
        /// </summary>
        public enum TernaryRasterOperations : uint
        {
            /// <summary>
            /// Fills the destination rectangle with white. The source DC and coordinates are not
            /// read for this operation.
            /// </summary>
            WHITENESS = 0x00FF0062,
        }

        #endregion

        #region 構造体

        /// <summary>
        /// LOGFONT（Unicode）。設定値として持ち回るため参照型
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class LOGFONT
        {
            /// <summary>
            /// Field order and sizes must mirror LOGFONTW exactly. Sequential layout means any
            /// reorder or type change misaligns every later field.
            /// </summary>
            public int lfHeight;
            public int lfWidth;
            public int lfEscapement;
            public int lfOrientation;
            public FontWeight lfWeight;
            /// <summary>
            /// U1 makes this a one-byte field like the native BYTE. Default bool marshaling is a
            /// four-byte BOOL and would break the layout.
            /// </summary>
            [MarshalAs(UnmanagedType.U1)]
            public bool lfItalic;
            [MarshalAs(UnmanagedType.U1)]
            public bool lfUnderline;
            [MarshalAs(UnmanagedType.U1)]
            public bool lfStrikeOut;
            public LogFontCharSet lfCharSet;
            public FontPrecision lfOutPrecision;
            public FontClipPrecision lfClipPrecision;
            public FontQuality lfQuality;
            public FontPitchAndFamily lfPitchAndFamily;
            /// <summary>
            /// Exactly 32 WCHARs, including the terminating null. Marshaling keeps at most 31
            /// characters of a longer face name.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string lfFaceName;
        }

        /// <summary>
        /// ENUMLOGFONTEX（Unicode）
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ENUMLOGFONTEX
        {
            public LOGFONT elfLogFont;
            /// <summary>
            /// 64 and 32 are the native full-name and face-name array lengths in WCHARs. Changing
            /// either shifts the following fields.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string elfFullName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string elfStyle;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string elfScript;
        }

        /// <summary>
        /// TEXTMETRIC（Unicode）
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TEXTMETRIC
        {
            public int tmHeight;
            public int tmAscent;
            public int tmDescent;
            public int tmInternalLeading;
            public int tmExternalLeading;
            public int tmAveCharWidth;
            public int tmMaxCharWidth;
            public int tmWeight;
            public int tmOverhang;
            public int tmDigitizedAspectX;
            public int tmDigitizedAspectY;
            /// <summary>
            /// char marshals as a two-byte WCHAR here because the struct's CharSet is Unicode, as
            /// TEXTMETRICW expects.
            /// </summary>
            public char tmFirstChar;
            public char tmLastChar;
            public char tmDefaultChar;
            public char tmBreakChar;
            /// <summary>
            /// Native BYTE fields. They stay byte so the struct size matches, rather than becoming
            /// four-byte bools.
            /// </summary>
            public byte tmItalic;
            public byte tmUnderlined;
            public byte tmStruckOut;
            public byte tmPitchAndFamily;
            public byte tmCharSet;
        }

        /// <summary>
        /// NEWTEXTMETRIC（Unicode）
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct NEWTEXTMETRIC
        {
            public TEXTMETRIC ntmTextMetric;
            public uint ntmFlags;
            public uint ntmSizeEM;
            public uint ntmCellHeight;
            public uint ntmAvgWidth;
        }

        /// <summary>
        /// FONTSIGNATURE
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FONTSIGNATURE
        {
            /// <summary>
            /// Inline fixed arrays of 4 and 2 DWORDs, as in the native FONTSIGNATURE. The sizes set
            /// the struct length.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public uint[] fsUsb;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public uint[] fsCsb;
        }

        /// <summary>
        /// NEWTEXTMETRICEX
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct NEWTEXTMETRICEX
        {
            public NEWTEXTMETRIC ntmTm;
            public FONTSIGNATURE ntmFontSig;
        }

        /// <summary>
        /// SIZE
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct tagSIZE
        {
            public int cx;
            public int cy;
        }

        /// <summary>
        /// EnumFontFamiliesEx で列挙したフォント 1 件分
        /// </summary>
        public struct FontData
        {
            public ENUMLOGFONTEX LogFont;
            public NEWTEXTMETRICEX TextMetric;
            /// <summary>
            /// The raw FontType value received by the enumeration callback.
            /// </summary>
            public uint FontType;
        }

        #endregion

        #region API

        /// <summary>
        /// EnumFontFamiliesEx のコールバック（0 を返すと列挙を終える）
        /// </summary>
        public delegate int EnumFontExDelegate(ref ENUMLOGFONTEX lpelfe, ref NEWTEXTMETRICEX lpntme, uint FontType, IntPtr lParam);

        /// <summary>
        /// lpLogfont is a raw pointer, so the caller marshals the LOGFONT into unmanaged memory.
        /// The callback runs synchronously during this call, so the delegate must stay referenced
        /// only until it returns. dwFlags is reserved and must be 0.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern int EnumFontFamiliesEx(IntPtr hdc, IntPtr lpLogfont, EnumFontExDelegate lpEnumFontFamExProc, IntPtr lParam, uint dwFlags);

        /// <summary>
        /// Takes a char pointer so a pinned, null-terminated face name can be passed directly. The
        /// returned font must be released with DeleteObject once it is no longer selected.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateFontW", CharSet = CharSet.Unicode)]
        public static extern unsafe IntPtr CreateFont(int nHeight, int nWidth, int nEscapement, int nOrientation, int fnWeight, uint fdwItalic, uint fdwUnderline, uint fdwStrikeOut, uint fdwCharSet, uint fdwOutputPrecision, uint fdwClipPrecision, uint fdwQuality, uint fdwPitchAndFamily, char* lpszFace);

        /// <summary>
        /// Returns the object previously selected into the DC. Select it back before deleting the
        /// new object, because an object still selected into a DC must not be deleted.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetTextMetrics(IntPtr hdc, out TEXTMETRIC lptm);

        /// <summary>
        /// The count is in UTF-16 characters for this W entry point, and the string needs no
        /// terminating null.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetTextExtentPoint32W(IntPtr hdc, string lpString, int cbString, out tagSIZE lpSize);

        /// <summary>
        /// cchString is a character count, so the buffer behind the pointer need not be null
        /// terminated.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "TextOutW", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern unsafe bool TextOut(IntPtr hdc, int nXStart, int nYStart, char* lpString, int cchString);

        [DllImport("gdi32.dll")]
        public static extern int SetMapMode(IntPtr hdc, int fnMapMode);

        [DllImport("gdi32.dll")]
        public static extern int SetBkMode(IntPtr hdc, int iBkMode);

        [DllImport("gdi32.dll")]
        public static extern int SetTextColor(IntPtr hdc, int crColor);

        [DllImport("gdi32.dll")]
        public static extern int SetBkColor(IntPtr hdc, int crColor);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        /// <summary>
        /// Create this from the target or screen DC. A fresh memory DC holds only a 1x1 monochrome
        /// bitmap, and a bitmap compatible with it would be monochrome too.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool BitBlt(IntPtr hdc, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, TernaryRasterOperations dwRop);

        #endregion
    }
}
