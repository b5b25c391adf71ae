/*
 * Renders text with Win32 GDI into an offscreen bitmap that is handed back as a WPF BitmapSource,
 * and measures text extents with a GDI font built from the same drawing parameters. Drawing is a
 * BeginDraw, any number of DrawTextBitmap calls, then EndDraw; measuring is BeginCalc,
 * GetTextSizeGDI calls, then EndCalc. The mode and beginFlg fields gate every public method, so a
 * call made outside its phase returns false without touching any handle. BeginDraw has two paths:
 * a GDI+ Bitmap whose HDC is borrowed from a Graphics, or, with bSkipBrushMode, a memory DC
 * holding a compatible GDI bitmap; EndDraw takes the same flag and releases the resources of that
 * path.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// GDIラッパー
    /// </summary>
    public class GDITextObject
    {
        #region c. メンバ

        #endregion

        #region d. 初期化
        /// <summary>
        /// モード
        /// </summary>
        enum Mode
        {
            /// <summary>
            /// ModeNone means no phase has begun; BeginDraw and BeginCalc accept only this mode.
            /// </summary>
            ModeNone = 0,
            ModeDraw,
            ModeCalc,
        }
        /// <summary>
        /// Current phase, set to ModeDraw or ModeCalc only after a Begin method succeeds and
        /// checked together with beginFlg by each public method.
        /// </summary>
        private Mode mode;
        /// <summary>
        /// True between a successful Begin call and the matching End call; the End methods clear
        /// it.
        /// </summary>
        private bool beginFlg;
        /// <summary>
        /// Drawing target of the GDI+ path only; the bSkipBrushMode path never creates it.
        /// </summary>
        private Bitmap bitmap;
        private Graphics graphics;
        /// <summary>
        /// HDC used by every GDI call: borrowed from graphics through GetHdc on the GDI+ and
        /// measuring paths, or a memory DC from CreateCompatibleDC on the bSkipBrushMode path,
        /// which decides whether it is given back with ReleaseHdc or deleted with DeleteDC.
        /// </summary>
        private IntPtr hdcHandle;
        /// <summary>
        /// Font from CreateFont or FontService.CreateLogFont, selected into hdcHandle and deleted
        /// by the End method or by the BeginDraw cleanup.
        /// </summary>
        private IntPtr fontHandle;
        /// <summary>
        /// GDI bitmap selected into the memory DC on the bSkipBrushMode path; EndDraw turns it into
        /// the BitmapSource.
        /// </summary>
        private IntPtr bitmapHandle;
        /// <summary>
        /// Screen DC taken with GetDC on the bSkipBrushMode path, kept so it can be returned with
        /// ReleaseDC.
        /// </summary>
        private IntPtr deviceContext;
        /// <summary>
        /// Used to return the screen DC that Win32APIs.User32.GetDC supplied for a zero window
        /// handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        /// <summary>
        /// Starts in ModeNone with every handle zero, so the cleanup code, which tests each handle
        /// against zero, frees nothing that was never created.
        /// </summary>
        public GDITextObject()
        {
            this.mode = Mode.ModeNone;
            this.beginFlg = false;
            this.bitmap = null;
            this.graphics = null;
            this.hdcHandle = IntPtr.Zero;
            this.fontHandle = IntPtr.Zero;
            this.bitmapHandle = IntPtr.Zero;
            this.deviceContext = IntPtr.Zero;
        }
        #endregion

        #region e. 文字オブジェクトの描画処理

        /// <summary>
        /// 文字オブジェクトの描画開始
        /// </summary>
        /// <param name="oParam">文字描画情報</param>
        /// <param name="nWidth">文字オブジェクト幅</param>
        /// <param name="nHeight">文字オブジェクト高さ</param>
        /// <param name="bSkipBrushMode"></param>
        /// <returns></returns>
        public bool BeginDraw(TextDrawingParam oParam, int nWidth, int nHeight, bool bSkipBrushMode = false)
        {
            // A zero or negative size is refused before any handle exists, so nothing needs
            // freeing on this return.
            if (nWidth <= 0 || nHeight <= 0)
            {
                return false;
            }
            // A second BeginDraw, or one during a measuring phase, is refused; going on would
            // overwrite the handles of the running phase before they are released.
            if(this.beginFlg || this.mode != Mode.ModeNone)
            {
                return false;
            }
            try
            {
                if (!bSkipBrushMode)
                {
                    // Premultiplied 32-bit ARGB surface at 96 DPI, matching the 96 DPI given to
                    // BitmapSource.Create in EndDraw.
                    this.bitmap = new System.Drawing.Bitmap(nWidth, nHeight, PixelFormat.Format32bppPArgb);
                    bitmap.SetResolution(96f, 96f);
                    // The font is created before the Graphics, so a missing font throws before any
                    // HDC is borrowed; the catch still disposes the bitmap.
                    this.fontHandle = CreateFont(oParam);
                    if (this.fontHandle == IntPtr.Zero)
                    {
                        throw new WindowsFontGDIException();
                    }
                    this.graphics = System.Drawing.Graphics.FromImage(this.bitmap);
                    // From here until EndDraw calls ReleaseHdc, GDI text calls draw into the
                    // bitmap through this HDC.
                    this.hdcHandle = this.graphics.GetHdc();
                    Win32APIs.GDI32.SetMapMode(this.hdcHandle, 1);
                    Win32APIs.GDI32.SetBkMode(this.hdcHandle, 1);
                    // The WPF foreground is turned into a GDI+ Color through its string form, and
                    // ColorTranslator.ToWin32 then packs its red, green and blue into the COLORREF
                    // SetTextColor expects, dropping alpha.
                    System.Drawing.Color foreColor = ColorTranslator.FromHtml(oParam.Foreground.ToString());
                    Win32APIs.GDI32.SetTextColor(this.hdcHandle, ColorTranslator.ToWin32(foreColor));
                    Win32APIs.GDI32.SelectObject(this.hdcHandle, this.fontHandle);
                }
                else
                {
                    // GetDC with a zero window handle gives the screen DC, which only serves as
                    // the template for the memory DC created next.
                    this.deviceContext = Win32APIs.User32.GetDC(IntPtr.Zero);
                    this.hdcHandle = Win32APIs.GDI32.CreateCompatibleDC(this.deviceContext);
                    this.bitmapHandle = Win32APIs.GDI32.CreateCompatibleBitmap(this.hdcHandle, nWidth, nHeight);
                    // The bitmap has to be selected into the memory DC before BitBlt and TextOut,
                    // which draw into whatever bitmap the DC currently holds.
                    Win32APIs.GDI32.SelectObject(this.hdcHandle, this.bitmapHandle);
                    // WHITENESS uses no source, so a zero source handle is enough to fill the
                    // whole nWidth by nHeight area with white before any text is drawn.
                    Win32APIs.GDI32.BitBlt(this.hdcHandle, 0, 0, nWidth, nHeight, IntPtr.Zero, 0, 0, Win32APIs.GDI32.TernaryRasterOperations.WHITENESS);
                    this.fontHandle = CreateFont(oParam);
                    if (this.fontHandle == IntPtr.Zero)
                    {
                        throw new WindowsFontGDIException();
                    }
                    Win32APIs.GDI32.SelectObject(this.hdcHandle, this.fontHandle);
                    Win32APIs.GDI32.SetMapMode(this.hdcHandle, 1);
                    Win32APIs.GDI32.SetBkMode(this.hdcHandle, 1);
                    System.Drawing.Color foreColor = ColorTranslator.FromHtml(oParam.Foreground.ToString());
                    Win32APIs.GDI32.SetTextColor(this.hdcHandle, ColorTranslator.ToWin32(foreColor));
                    // Unlike the GDI+ path, this path also sets a background color on the DC.
                    Win32APIs.GDI32.SetBkColor(this.hdcHandle, 16777215);
                }
                // The mode and the flag are set only after every step has succeeded. On an
                // exception the object stays in ModeNone, and the catch below releases any handles
                // already created.
                this.mode = Mode.ModeDraw;
                this.beginFlg = true;
            }
            catch (Exception)
            {
                // Cleanup follows the same path flag as the setup, and each handle is freed only
                // if it was created before the failure.
                if (!bSkipBrushMode)
                {
                    if (this.graphics != null)
                    {
                        if (this.hdcHandle != IntPtr.Zero)
                        {
                            // The borrowed HDC is handed back before the Graphics is disposed; it
                            // is not passed to DeleteDC because the Graphics owns it.
                            this.graphics.ReleaseHdc(this.hdcHandle);
                        }
                        this.graphics.Dispose();
                    }
                    if (this.bitmap != null)
                    {
                        this.bitmap.Dispose();
                    }
                }
                else
                {
                    if (this.hdcHandle != IntPtr.Zero)
                    {
                        Win32APIs.GDI32.DeleteDC(this.hdcHandle);
                    }
                    if (this.bitmapHandle != IntPtr.Zero)
                    {
                        Win32APIs.GDI32.DeleteObject(this.bitmapHandle);
                    }
                    if (this.deviceContext != IntPtr.Zero)
                    {
                        ReleaseDC(IntPtr.Zero, this.deviceContext);
                    }
                }
                if (this.fontHandle != IntPtr.Zero)
                {
                    Win32APIs.GDI32.DeleteObject(this.fontHandle);
                }
                // Every field is zeroed so a later call does not free these handles a second time.
                this.graphics = null;
                this.bitmap = null;
                this.hdcHandle = IntPtr.Zero;
                this.fontHandle = IntPtr.Zero;
                this.bitmapHandle = IntPtr.Zero;
                this.deviceContext = IntPtr.Zero;
                // With IsHandleException set the failure shows only as a false return; otherwise
                // the original exception propagates once cleanup is done.
                if (!oParam.IsHandleException)
                {
                    throw;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 文字列描画
        /// </summary>
        /// <param name="oText"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public unsafe bool DrawTextBitmap(string oText, int x, int y)
        {
            // Drawing is allowed only after a successful BeginDraw, and the result is TextOut's
            // own return value; a null oText throws NullReferenceException at ToCharArray.
            if(!this.beginFlg || this.mode != Mode.ModeDraw)
            {
                return false;
            }
            // An empty string has no element 0, so it is treated as drawn without calling TextOut.
            // The length is given explicitly because TextOut does not need a terminating null.
            char[] charArrary = oText.ToCharArray();
            if (charArrary.Length == 0)
            {
                return true;
            }
            // The array is pinned so TextOut can read the characters in place for the length of
            // the call.
            fixed (char* text = &charArrary[0])
            {
                return Win32APIs.GDI32.TextOut(this.hdcHandle, x, y, text, charArrary.Length);
            }
        }

        /// <summary>
        /// 文字オブジェクトの描画終了
        /// </summary>
        /// <param name="oParam"></param>
        /// <param name="oSource"></param>
        /// <param name="bSkipBrushMode"></param>
        /// <returns></returns>
        public bool EndDraw(TextDrawingParam oParam, out BitmapSource oSource, bool bSkipBrushMode = false)
        {
            // oSource is null on every false return.
            oSource = null;
            if(!this.beginFlg || this.mode != Mode.ModeDraw)
            {
                return false;
            }
            // The HDC is given back and the Graphics disposed before LockBits, so GDI+ no longer
            // holds the bitmap when its pixels are read; graphics is only created on the GDI+
            // path.
            if (this.graphics != null)
            {
                if (this.hdcHandle != IntPtr.Zero)
                {
                    this.graphics.ReleaseHdc(this.hdcHandle);
                }
                this.graphics.Dispose();
            }
            // On the bSkipBrushMode path the font is deleted further down, together with the
            // memory DC.
            if (this.fontHandle != IntPtr.Zero && !bSkipBrushMode)
            {
                Win32APIs.GDI32.DeleteObject(this.fontHandle);
            }
            BitmapData bitmapData = null;
            if (!bSkipBrushMode)
            {
                // The buffer size is width × height × 4, e.g. 200 × 50 gives 40000 bytes with a
                // stride of 800; the pixels stay locked only for the Create call.
                bitmapData = this.bitmap.LockBits(new System.Drawing.Rectangle(0, 0, this.bitmap.Width, this.bitmap.Height), ImageLockMode.ReadOnly, this.bitmap.PixelFormat);
                oSource = BitmapSource.Create(this.bitmap.Width, this.bitmap.Height, 96d, 96d, System.Windows.Media.PixelFormats.Bgra32, null, bitmapData.Scan0, bitmapData.Width * bitmapData.Height * 4, bitmapData.Stride);
                this.bitmap.UnlockBits(bitmapData);
            }
            else
            {
                // The BitmapSource is built while bitmapHandle is still valid; the DC, bitmap and
                // font are deleted only after it.
                oSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(this.bitmapHandle, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                if (this.hdcHandle != IntPtr.Zero)
                {
                    // The memory DC is deleted with DeleteDC, while the screen DC from GetDC goes
                    // back through ReleaseDC below, as each kind of DC requires.
                    Win32APIs.GDI32.DeleteDC(this.hdcHandle);
                }
                if (this.bitmapHandle != IntPtr.Zero)
                {
                    Win32APIs.GDI32.DeleteObject(this.bitmapHandle);
                }
                if (this.fontHandle != IntPtr.Zero)
                {
                    Win32APIs.GDI32.DeleteObject(this.fontHandle);
                }
                if (this.deviceContext != IntPtr.Zero)
                {
                    ReleaseDC(IntPtr.Zero, this.deviceContext);
                }
            }
            if (bitmap != null)
            {
                this.bitmap.Dispose();
            }
            this.beginFlg = false;
            return true;
        }
        #endregion

        #region f. 計算用
        /// <summary>
        /// 文字サイズ計算の開始処理
        /// </summary>
        /// <param name="oParam"></param>
        /// <param name="bIsSetEscapement"></param>
        /// <param name="bIsItalic"></param>
        /// <returns></returns>
        public bool BeginCalc(Controls.TextDrawingParam oParam, bool bIsSetEscapement, bool bIsItalic)
        {
            // Same gate as BeginDraw: measuring cannot start while any phase is running.
            if (this.beginFlg || this.mode != Mode.ModeNone)
            {
                return false;
            }
            try
            {
                // FromHwnd with a zero handle gives a Graphics for the screen, whose HDC is used
                // here only for measuring.
                this.graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
                this.hdcHandle = this.graphics.GetHdc();
                // Starts from FontService.CloneLogFont of GdiLogfont and then overrides
                // escapement, height, width and quality; escapement is in tenths of a degree, so a
                // FontAngle of 30 becomes 300, and only when bIsSetEscapement is true.
                Win32APIs.GDI32.LOGFONT newLogfont = FontService.CloneLogFont(oParam.GdiLogfont);
                // エスケープメント
                newLogfont.lfEscapement = (int)(bIsSetEscapement && oParam.FontAngle > 0 ? oParam.FontAngle * 10 : 0);
                // フォント高さ
                newLogfont.lfHeight = FontService.GetPrinterFontSizeGDI(
                    oParam.GdiLogfont.lfHeight
                  , oParam.BaseFontHeight
                  , oParam.MLPROCompatible ? oParam.PrinterDeviceDpm : -oParam.PrinterDeviceDpm
                  );
                // フォント幅
                newLogfont.lfWidth = oParam.GdiLogfont.lfWidth != 0 ?
                    FontService.GetPrinterFontSizeGDI(
                    oParam.GdiLogfont.lfWidth
                   , oParam.BaseFontWidth
                   , oParam.MLPROCompatible ? oParam.PrinterDeviceDpm : -oParam.PrinterDeviceDpm
                   ) : 0;
                // クオリティ
                newLogfont.lfQuality = Win32APIs.GDI32.FontQuality.NONANTIALIASED_QUALITY;

                // Unlike BeginDraw, the font comes straight from the LOGFONT without the font data
                // lookup in CreateFont, and a zero lfWidth stays zero instead of being rescaled.
                this.fontHandle = FontService.CreateLogFont(newLogfont);

                // A zero font handle falls through to return false without throwing, leaving mode
                // at ModeNone.
                if (this.fontHandle != IntPtr.Zero)
                {
                    Win32APIs.GDI32.SelectObject(this.hdcHandle, this.fontHandle);
                    this.mode = Mode.ModeCalc;
                    this.beginFlg = true;
                    return true;
                }
            }
            catch (Exception)
            {
                // As in BeginDraw, the exception is rethrown only when IsHandleException is false.
                if (!oParam.IsHandleException)
                {
                    throw;
                }
            }
            // Reached when the font could not be created or when an exception was swallowed
            // because IsHandleException is set.
            return false;
        }

        /// <summary>
        /// 文字列の描画サイズ取得処理
        /// </summary>
        /// <param name="oParam"></param>
        /// <param name="text"></param>
        /// <param name="bIsItalic"></param>
        /// <param name="oSize"></param>
        /// <returns></returns>
        public bool GetTextSizeGDI(Controls.TextDrawingParam oParam, string text, bool bIsItalic, out Win32APIs.GDI32.tagSIZE oSize)
        {
            // oSize is zeroed first so every false return gives 0 by 0.
            oSize.cx = 0; oSize.cy = 0;
            if (!this.beginFlg || this.mode != Mode.ModeCalc)
            {
                return false;
            }
            // Measures the whole string in the selected font; text.Length counts UTF-16 code
            // units, as the wide-character function expects, and a null text throws.
            bool blRet = Win32APIs.GDI32.GetTextExtentPoint32W(this.hdcHandle, text, text.Length, out oSize);

            // The italic widening applies only when the caller asks for it and the LOGFONT is
            // italic as well.
            if (blRet && bIsItalic && oParam.GdiLogfont.lfItalic)
            {
                // 70度をラジアンに直してcos係数を掛ける
                double cos = 70 * 3.1415926535 / 180;
                // Adds cy × cos 70°, about 0.342 × cy, truncated; e.g. cy = 30 adds (int)10.26 =
                // 10 to cx.
                oSize.cx = oSize.cx + (int)(oSize.cy * Math.Cos(cos));
            }
            return blRet;
        }

        /// <summary>
        /// 文字サイズ計算の終了処理
        /// </summary>
        /// <returns></returns>
        public bool EndCalc()
        {
            // Only valid inside a successful BeginCalc; the font is deleted first, then the
            // borrowed screen HDC is returned and the Graphics disposed.
            if(!this.beginFlg || this.mode != Mode.ModeCalc)
            {
                return false;
            }
            if (this.fontHandle != IntPtr.Zero)
            {
                Win32APIs.GDI32.DeleteObject(this.fontHandle);
            }
            if (this.graphics != null)
            {
                if (this.hdcHandle != IntPtr.Zero)
                {
                    this.graphics.ReleaseHdc(this.hdcHandle);
                }
                this.graphics.Dispose();
            }
            this.beginFlg = false;
            return true;
        }
        #endregion

        //フォント設定
        private unsafe IntPtr CreateFont(Controls.TextDrawingParam oParam)
        {
            // An empty face name yields a zero handle, which BeginDraw turns into
            // WindowsFontGDIException.
            if (string.IsNullOrEmpty(oParam.GdiLogfont.lfFaceName))
            {
                return IntPtr.Zero;
            }
            // A face name missing from FontData is accepted only when
            // FontService.IsExistLocaleFontName knows it, and it is then replaced by its
            // GetDictFontConvert entry before the lookup below.
            Common.App.Data.WindowsFontGDIFontData fontData = Common.App.Data.WindowsFontGDIFontData.GetInstance();
            string fontName = oParam.GdiLogfont.lfFaceName;
            bool isExists = false;
            try
            {
                if (!fontData.FontData.ContainsKey(fontName))
                {
                    isExists = FontService.IsExistLocaleFontName(fontName);
                    if (isExists)
                    {
                        fontName = FontService.GetDictFontConvert()[fontName];
                    }
                    else
                    {
                        return IntPtr.Zero;
                    }
                }
                else
                {
                    isExists = true;
                }
                if (isExists)
                {
                    Win32APIs.GDI32.FontData fontDataWK;
                    // The face name passed to GDI is taken from the cached entry's LOGFONT, not
                    // from the name the caller asked for.
                    fontData.FontData.TryGetValue(fontName, out fontDataWK);
                    Win32APIs.GDI32.FontWeight nFontWeight = Win32APIs.GDI32.FontWeight.FW_NORMAL;
                    if(!Enum.TryParse(oParam.FontWeight.ToOpenTypeWeight().ToString(), out nFontWeight))
                    {
                        nFontWeight = Win32APIs.GDI32.FontWeight.FW_NORMAL;
                    }
                    Win32APIs.GDI32.LOGFONT logFont = new Win32APIs.GDI32.LOGFONT();
                    logFont.lfFaceName = fontDataWK.LogFont.elfLogFont.lfFaceName;
                    // Height and width are both rescaled by FontService.GetPrinterFontSizeGDI
                    // against the base sizes, the sign of the PrinterDeviceDpm argument chosen by
                    // MLPROCompatible; unlike BeginCalc, a zero width also goes through this call.
                    logFont.lfHeight = FontService.GetPrinterFontSizeGDI(
                                              oParam.GdiLogfont.lfHeight
                                            , oParam.BaseFontHeight
                                            , oParam.MLPROCompatible ? oParam.PrinterDeviceDpm : -oParam.PrinterDeviceDpm
                                            );
                    logFont.lfWidth = FontService.GetPrinterFontSizeGDI(
                                              oParam.GdiLogfont.lfWidth
                                            , oParam.BaseFontWidth
                                            , oParam.MLPROCompatible ? oParam.PrinterDeviceDpm : -oParam.PrinterDeviceDpm
                                            ); 
                    // Escapement is in tenths of a degree, so a FontAngle of 90 becomes 900; a
                    // zero or negative angle gives 0.
                    logFont.lfEscapement = (int)(oParam.FontAngle > 0 ? oParam.FontAngle * 10 : 0);
                    logFont.lfOrientation = oParam.GdiLogfont.lfOrientation;
                    logFont.lfWeight = oParam.GdiLogfont.lfWeight;
                    logFont.lfItalic = oParam.GdiLogfont.lfItalic;
                    logFont.lfUnderline = oParam.GdiLogfont.lfUnderline;
                    logFont.lfStrikeOut = oParam.GdiLogfont.lfStrikeOut;
                    logFont.lfCharSet = oParam.GdiLogfont.lfCharSet;
                    logFont.lfOutPrecision = oParam.GdiLogfont.lfOutPrecision;
                    logFont.lfClipPrecision = oParam.GdiLogfont.lfClipPrecision;
                    // Antialiasing is switched off here as in BeginCalc, so drawn and measured
                    // glyphs use the same quality setting.
                    logFont.lfQuality = Win32APIs.GDI32.FontQuality.NONANTIALIASED_QUALITY;
                    logFont.lfPitchAndFamily = oParam.GdiLogfont.lfPitchAndFamily;
                    // One '\0' is appended so the pinned array is null-terminated, as the
                    // face-name string parameter of CreateFont requires; the boolean LOGFONT flags
                    // are passed as 1 or 0.
                    fixed(char* charArray = logFont.lfFaceName.PadRight(logFont.lfFaceName.Length + 1, '\0').ToCharArray())
                    {
                        return Win32APIs.GDI32.CreateFont(logFont.lfHeight
                                , logFont.lfWidth
                                , logFont.lfEscapement
                                , logFont.lfOrientation
                                , (int)logFont.lfWeight
                                , (uint)(logFont.lfItalic ? 1 : 0)
                                , (uint)(logFont.lfUnderline ? 1 : 0)
                                , (uint)(logFont.lfStrikeOut ? 1 : 0)
                                , (byte)logFont.lfCharSet
                                , (byte)logFont.lfOutPrecision
                                , (byte)logFont.lfClipPrecision
                                , (byte)logFont.lfQuality
                                , (byte)logFont.lfPitchAndFamily
                                , charArray);
                    }
                    
                }
                return IntPtr.Zero;
            }
            catch (Exception)
            {
                // Any exception during lookup or creation becomes a zero handle, which BeginDraw
                // reports as WindowsFontGDIException.
                return IntPtr.Zero;
            }
        }
    }
}
