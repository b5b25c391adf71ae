/*
 * Collects GDI constants and gdi32.dll P/Invoke entry points in one stateless static class. The
 * font constants are values for CreateFont's parameters, and the DT flags are format bits of the
 * kind DrawText takes. A usual sequence gets a DC, creates a font, selects it with SelectObject,
 * then sets colour and spacing. It draws with TextOut or copies pixels with BitBlt or StretchBlt.
 * Finally it selects the previous object back and deletes the font and the DC. Each handle these
 * calls return belongs to the caller, who must release it.
 */
using System;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5
{
    ///<summary>
    /// WindowsAPI集
    /// 参考資料 http://pinvoke.net/
    /// </summary>
    public static class Win32API
    {
        /// <summary>
        /// Font weights for CreateFont's fnWeight in steps of 100 up to 900. Pairs such as
        /// FW_NORMAL and FW_REGULAR are aliases with one value, and 0 lets the font mapper pick the
        /// weight.
        /// </summary>
        public const int FW_DONTCARE = 0;
        public const int FW_THIN = 100;
        public const int FW_EXTRALIGHT = 200;
        public const int FW_ULTRALIGHT = 200;
        public const int FW_LIGHT = 300;
        public const int FW_NORMAL = 400;
        public const int FW_REGULAR = 400;
        public const int FW_MEDIUM = 500;
        public const int FW_SEMIBOLD = 600;
        public const int FW_DEMIBOLD = 600;
        public const int FW_BOLD = 700;
        public const int FW_EXTRABOLD = 800;
        public const int FW_ULTRABOLD = 800;
        public const int FW_HEAVY = 900;
        public const int FW_BLACK = 900;
        /// <summary>
        /// Character-set codes for fdwCharSet. DEFAULT_CHARSET (1) takes the set from the current
        /// system locale, and HANGEUL and HANGUL both name 129.
        /// </summary>
        public const uint ANSI_CHARSET = 0;
        public const uint DEFAULT_CHARSET = 1;
        public const uint SYMBOL_CHARSET = 2;
        public const uint SHIFTJIS_CHARSET = 128;
        public const uint HANGEUL_CHARSET = 129;
        public const uint HANGUL_CHARSET = 129;
        public const uint GB2312_CHARSET = 134;
        public const uint CHINESEBIG5_CHARSET = 136;
        public const uint OEM_CHARSET = 255;
        public const uint JOHAB_CHARSET = 130;
        public const uint HEBREW_CHARSET = 177;
        public const uint ARABIC_CHARSET = 178;
        public const uint GREEK_CHARSET = 161;
        public const uint TURKISH_CHARSET = 162;
        public const uint VIETNAMESE_CHARSET = 163;
        public const uint THAI_CHARSET = 222;
        public const uint EASTEUROPE_CHARSET = 238;
        public const uint RUSSIAN_CHARSET = 204;
        public const uint MAC_CHARSET = 77;
        public const uint BALTIC_CHARSET = 186;
        /// <summary>
        /// Output precision for fdwOutputPrecision, which sets how closely the mapped font must
        /// match the request. OUT_TT_ONLY_PRECIS (7) restricts the choice to TrueType fonts.
        /// </summary>
        public const uint OUT_DEFAULT_PRECIS = 0;
        public const uint OUT_STRING_PRECIS = 1;
        public const uint OUT_CHARACTER_PRECIS = 2;
        public const uint OUT_STROKE_PRECIS = 3;
        public const uint OUT_TT_PRECIS = 4;
        public const uint OUT_DEVICE_PRECIS = 5;
        public const uint OUT_RASTER_PRECIS = 6;
        public const uint OUT_TT_ONLY_PRECIS = 7;
        public const uint OUT_OUTLINE_PRECIS = 8;
        public const uint OUT_SCREEN_OUTLINE_PRECIS = 9;
        public const uint OUT_PS_ONLY_PRECIS = 10;
        /// <summary>
        /// Clipping precision for fdwClipPrecision. CLIP_MASK (15) spans the bits holding the plain
        /// values 0 to 2, while 16, 32 and 128 are single bits above it that are OR-ed with them.
        /// </summary>
        public const uint CLIP_DEFAULT_PRECIS = 0;
        public const uint CLIP_CHARACTER_PRECIS = 1;
        public const uint CLIP_STROKE_PRECIS = 2;
        public const uint CLIP_MASK = 15;
        public const uint CLIP_LH_ANGLES = 16;
        public const uint CLIP_TT_ALWAYS= 32;
        public const uint CLIP_EMBEDDED = 128;
        /// <summary>
        /// Quality values for fdwQuality. NONANTIALIASED_QUALITY and ANTIALIASED_QUALITY turn edge
        /// smoothing off or on for that font.
        /// </summary>
        public const uint DEFAULT_QUALITY = 0;
        public const uint DRAFT_QUALITY = 1;
        public const uint PROOF_QUALITY = 2;
        public const uint NONANTIALIASED_QUALITY = 3;
        public const uint ANTIALIASED_QUALITY = 4;
        /// <summary>
        /// Pitch values occupy the low two bits of fdwPitchAndFamily.
        /// </summary>
        public const uint DEFAULT_PITCH = 0;
        public const uint FIXED_PITCH = 1;
        public const uint VARIABLE_PITCH = 2;
        /// <summary>
        /// Family values sit in bits 4 to 7 of the same parameter and are OR-ed with a pitch:
        /// FF_SWISS | VARIABLE_PITCH = 32 | 2 = 34.
        /// </summary>
        public const uint FF_DONTCARE = 0;
        public const uint FF_ROMAN = 16;
        public const uint FF_SWISS = 32;
        public const uint FF_MODERN = 48;
        public const uint FF_SCRIPT = 64;
        public const uint FF_DECORATIVE = 80;

        #region メソッド

        /// <summary>
        /// Returns a DC handle for the named driver and device, or IntPtr.Zero on failure. A DC
        /// created this way is released with DeleteDC.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string lpDriverName, string lpDeviceName, string lpOutput, IntPtr pDevMode);

        /// <summary>
        /// Has no access modifier, so it can be called only from inside this class.
        /// </summary>
        [DllImport("gdi32.dll")]
        static extern bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// Creates a memory DC matching the given one, where IntPtr.Zero means the screen. A bitmap
        /// must be selected into it before drawing, and it is freed with DeleteDC, not
        /// DeleteObject.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        /// <summary>
        /// Copies a width × height block from hdcSrc to hdcDst without scaling. rasterOp decides
        /// how source and destination pixels combine.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDst, int xDst, int yDst, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rasterOp);

        /// <summary>
        /// Scales the source rectangle to the destination size: 100×50 copied into 200×100 doubles
        /// both axes, and a negative width or height mirrors the image.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool StretchBlt(IntPtr hdcDest, int nXOriginDest, int nYOriginDest, int nWidthDest, int nHeightDest, IntPtr hdcSrc, int nXOriginSrc, int nYOriginSrc, int nWidthSrc, int nHeightSrc, uint dwRop);

        /// <summary>
        /// Adds nCharExtra logical units between characters for later text output on this DC and
        /// returns the previous spacing.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int SetTextCharacterExtra(IntPtr hdc, int nCharExtra);
 
        /// <summary>
        /// CharSet.Auto binds the wide-character entry point on Unicode Windows, so cbString is the
        /// length of lpString in characters, such as 5 for "Hello".
        /// </summary>
        [DllImport("gdi32.dll", CharSet=CharSet.Auto)]
        public static extern bool TextOut(IntPtr hdc, int nXStart, int nYStart, string lpString, int cbString);

        /// <summary>
        /// crColor is a COLORREF laid out as 0x00BBGGRR, so pure red is 0x000000FF. The previous
        /// colour is returned.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern uint SetTextColor(IntPtr hdc, uint crColor);

        /// <summary>
        /// A negative nHeight asks for a character height rather than a cell height. The returned
        /// font handle must be freed with DeleteObject once no DC still has it selected.
        /// </summary>
        [DllImport("gdi32.dll", CharSet=CharSet.Auto)]
        public static extern IntPtr CreateFont(int nHeight, int nWidth, int nEscapement, int nOrientation, int fnWeight, uint fdwItalic, uint fdwUnderline, uint fdwStrikeOut, uint fdwCharSet, uint fdwOutputPrecision, uint fdwClipPrecision, uint fdwQuality, uint fdwPitchAndFamily, string lpszFace);
 
        /// <summary>
        /// Returns the object that was selected before. Selecting that object back before deleting
        /// the new one keeps the DC from holding a freed handle.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobjBmp);

        /// <summary>
        /// Frees a pen, brush, font or bitmap handle, which must not still be selected into any DC.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr DeleteObject(IntPtr hObject);

        #endregion

        /// <summary>テキスト表示位置</summary>
        [Flags]
        public enum DT : uint
        {
            /// <summary>上寄せ（１行限定）</summary>
            DT_TOP = 0x00000000,
            /// <summary>左寄せ</summary>
            DT_LEFT = 0x00000000,
            /// <summary>中央寄せ</summary>
            DT_CENTER = 0x00000001,
            /// <summary>右寄せ</summary>
            DT_RIGHT = 0x00000002,
            /// <summary>縦中央寄せ</summary>
            DT_VCENTER = 0x00000004,
            /// <summary>下寄せ（１行のみ）</summary>
            DT_BOTTOM = 0x00000008,
            /// <summary>単語単位での改行</summary>
            DT_WORDBREAK = 0x00000010,
            /// <summary>単行表示限定</summary>
            DT_SINGLELINE = 0x00000020,
            /// <summary>
            /// Expands tab characters, with default stops every eight average character widths.
            /// </summary>
            DT_EXPANDTABS = 0x00000040,
            /// <summary>
            /// Takes the tab size in characters from bits 8 to 15 of the format value. A size of 4
            /// puts 0x0400 in that byte, the same bits as DT_CALCRECT, so those flags cannot be
            /// combined with it.
            /// </summary>
            DT_TABSTOP = 0x00000080,
            /// <summary>描画する矩形領域外の文字列を省略しない</summary>
            DT_NOCLIP = 0x00000100,
            /// <summary>（単行ならば上寄せ）文字の出力可能な外側の高さを使用して文字列を配置する</summary>
            DT_EXTERNALLEADING = 0x00000200,
            /// <summary>指定した文字列を描画するエリアを算出
            ///   なお、文字列が上下左右に寄ることは全く無くなり、
            ///   左上に文字が配置される。
            ///   従ってこの状態で的確な中央に文字を配置する場合、
            ///  immediate = false とした上で、
            ///   その戻り値（算出矩形の幅および高さ）を取得後、
            ///   その算出域に合わせて目的の場所に配置する場合は、
            ///   一度だけ immediate = true をして再度呼び出し、描画させると良い。
            /// </summary>
            DT_CALCRECT = 0x00000400,
            /// <summary>((&amp;)文字が下線付き文字になることを抑止する) immediate = true のときにのみ使用可能</summary>
            DT_NOPREFIX = 0x00000800,
            /// <summary>
            /// Uses the system font to calculate text metrics.
            /// </summary>
            DT_INTERNAL = 0x00001000,
            /// <summary>
            /// Lays out text as a multiline edit control would, including its average character
            /// width, and omits a partly visible last line.
            /// </summary>
            DT_EDITCONTROL = 0x00002000,
            /// <summary>パス省略機能</summary>
            DT_PATH_ELLIPSIS = 0x00004000,
            /// <summary>描画領域外の文字列の一部を省略 DT_SINGLELINEと一緒に使う</summary>
            DT_END_ELLIPSIS = 0x00008000,
            /// <summary>
            /// Used with an ellipsis flag, writes the shortened text back into the caller's string
            /// buffer, so that buffer must be writable.
            /// </summary>
            DT_MODIFYSTRING = 0x00010000,
            /// <summary>右から左に読む言語のサポートを設定。Unicodeフォントで動作</summary>
            DT_RTLREADING = 0x00020000,
            /// <summary>DT_END_ELLIPSIS と同様、文字列の省略を行うが、
            ///   その省略は単語の区切わりで行われる（ただし正常に動作しない）。</summary>
            DT_WORD_ELLIPSIS = 0x00040000,
            /// <summary>The default behavior of the DT_EDITCONTROL flag is to avoid ANSI versus Unicode glyph-checking. 
            /// Any Unicode character with a glyph supported in the current font is displayed as a Unicode character. 
            /// For Windows 6.2 when DT_EDITCONTROL is specified, if this flag is also specified, 
            /// a Unicode character is displayed as a Unicode character if its glyph appears in the Unicode subrange of the font available; 
            /// otherwise, the character is included in multiple fonts of possibly GDI versus UNISCRIBE? </summary>
            DT_NOFULLWIDTHCHARBREAK = 0x00080000,
            /// <summary>HookingWindowsが拡張した値（スプール印刷時、アンダースコアがあると、描くのをやめちゃうので省くのに付けたした値）</summary>
            DT_HIDEPREFIX = 0x00100000,
            /// <summary>HookingWindowsが拡張した値（MLPREVIEWER、VBSPRinter対応）</summary>
            DT_PREFIXONLY = 0x00200000,
        }

    }
}
