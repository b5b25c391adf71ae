/*
 * Wraps Win32 GDI font calls: the static constructor enumerates every installed face into a list
 * used for charset checks, and a per-name lookup enumerates one face on demand to fill a face-name
 * dictionary and a requested-name to GDI-name map. Measuring methods build a LOGFONT, rescale its
 * height and width through GetPrinterFontSizeGDI, create an HFONT, select it into a screen or 1x1
 * bitmap DC and read text extents or TEXTMETRIC, deleting handles and releasing DCs in finally
 * blocks. GetTextSizeGDIRefContext instead keeps the font in a caller-owned GDIContext, so
 * repeated measurements reuse one DC and one font. Helpers convert between pixel and point sizes
 * and compute rotated text bounds.
 */
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Win32APIs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using Size = System.Windows.Size;
using Point = System.Windows.Point;

namespace TELRIVIA.MLV5
{
    public static class FontService
    {
        /// <summary>
        /// Conversion constants: 96 pixels per inch for the logical screen, 72 points per inch, and
        /// a truncated pi used for every degree-to-radian conversion below.
        /// </summary>
        public class Const
        {
            public const double DPI = 96.0;
            public const double DTP = 72.0;
            public const double PI = 3.1415926535;
        }

        /// <summary>
        /// Filled only by EnumFontFamExProc, which the static constructor passes to
        /// EnumFontFamiliesEx; holds one record per face and charset reported, including repeated
        /// face names.
        /// </summary>
        private static List<GDI32.FontData> allFontData = null;
        /// <summary>
        /// Face name to the first FontData enumerated for it, added to lazily by
        /// UpdateDictFontData; later records with the same face name are skipped.
        /// </summary>
        private static Dictionary<String, GDI32.FontData> m_oDictFontData = new Dictionary<string, GDI32.FontData>();
        /// <summary>
        /// Maps a name passed to UpdateDictFontData to the face-name key that enumeration added for
        /// it; an entry means the name resolved to an installed font.
        /// </summary>
        private static Dictionary<String, String> m_oDictFontConvert = new Dictionary<string, String>();
        /// <summary>
        /// An empty face name with the default charset from CreateLogFont makes EnumFontFamiliesEx
        /// report every installed face. The DC of the null window handle is released before the
        /// Graphics is disposed, as GetHdc requires.
        /// </summary>
        static FontService()
        {
            allFontData = new List<GDI32.FontData>();
            Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
            IntPtr hDc = graphics.GetHdc();
            IntPtr lParam = IntPtr.Zero;
            try
            {
                GDI32.LOGFONT lplf = CreateLogFont("");

                // The API takes the LOGFONT by pointer, so it is marshalled into unmanaged memory
                // that the finally block frees even if enumeration throws.
                lParam = Marshal.AllocHGlobal(Marshal.SizeOf(lplf));
                Marshal.StructureToPtr(lplf, lParam, true);
                GDI32.EnumFontFamiliesEx(hDc, lParam, new GDI32.EnumFontExDelegate(EnumFontFamExProc), IntPtr.Zero, 0);
            }
            finally
            {
                if (lParam != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lParam);
                }
                if (graphics != null)
                {
                    if (hDc != IntPtr.Zero) graphics.ReleaseHdc(hDc);
                    graphics.Dispose();
                    graphics = null;
                }
            }
        }

        /// <summary>
        /// Enumerates only the faces matching sFontName and adds unseen face names to
        /// m_oDictFontData. The change in count decides the conversion map: exactly one new entry
        /// maps sFontName to it, while no new entry (unknown name, or face already cached) or
        /// several leave the map unchanged.
        /// </summary>
        public static void UpdateDictFontData(String sFontName)
        {
            Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
            IntPtr hDc = graphics.GetHdc();
            IntPtr lParam = IntPtr.Zero;
            try
            {
                GDI32.LOGFONT lplf = CreateLogFont(sFontName);
                lParam = Marshal.AllocHGlobal(Marshal.SizeOf(lplf));
                Marshal.StructureToPtr(lplf, lParam, true);
                Int32 nBeforeCount = m_oDictFontData.Count();
                GDI32.EnumFontFamiliesEx(hDc, lParam, new GDI32.EnumFontExDelegate(EnumFontFamExProcDictFontData), IntPtr.Zero, 0);

                Int32 nAfterCount = m_oDictFontData.Count();
                if (nBeforeCount != nAfterCount)
                {
                    if (nAfterCount - nBeforeCount == 1)
                    {
                        // The newest entry is taken as the last one in dictionary enumeration
                        // order, so only the single-addition case can be attributed to sFontName.
                        String sGdiKey = m_oDictFontData.LastOrDefault().Key;
                        // dict Message에 존재하지 않는 글꼴을 UI에서 한번이라도 사용한 경우, 적용시켜 주고 다음부터는 적용시켜 줄 필요가 없음
                        if (!m_oDictFontConvert.ContainsKey(sFontName))
                        {
                            m_oDictFontConvert.Add(sFontName, sGdiKey);
                        }
                    }
                }
            }
            finally
            {
                if (lParam != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lParam);
                }
                if (graphics != null)
                {
                    if (hDc != IntPtr.Zero) graphics.ReleaseHdc(hDc);
                    graphics.Dispose();
                    graphics = null;
                }
            }
        }

        /// <summary>
        /// Maps WPF style flags onto a GDI+ FontStyle bitmask: Italic and Oblique both become
        /// Italic, and any OpenType weight above Regular (400) becomes Bold, so Medium (500) is
        /// already bold. The charset enum is narrowed to a byte for the Font constructor's charset
        /// argument.
        /// </summary>
        public static System.Drawing.Font GetDrawingFont(String sFontFamilySource, float nFontSize, GraphicsUnit eSizeUnit, System.Windows.FontStyle oFontStyle, FontWeight oFontWeight, Boolean bUnderlineSpecified, Boolean bStrikeThroughSpecified, GDI32.LogFontCharSet logFontCharSet)
        {
            // 폰트 설정 (적용)
            System.Drawing.FontStyle drawingFontStyle = System.Drawing.FontStyle.Regular;
            if (oFontStyle == System.Windows.FontStyles.Italic || oFontStyle == System.Windows.FontStyles.Oblique)
            {
                drawingFontStyle |= System.Drawing.FontStyle.Italic;
            }

            Int32 drawingFontWeight = oFontWeight.ToOpenTypeWeight();
            if (System.Windows.FontWeights.Regular.ToOpenTypeWeight() < drawingFontWeight)
            {
                drawingFontStyle |= System.Drawing.FontStyle.Bold;
            }

            if (bUnderlineSpecified)
            {
                drawingFontStyle |= System.Drawing.FontStyle.Underline;
            }

            if (bStrikeThroughSpecified)
            {
                drawingFontStyle |= System.Drawing.FontStyle.Strikeout;
            }

            return new System.Drawing.Font(sFontFamilySource, nFontSize, drawingFontStyle, eSizeUnit, (byte)logFontCharSet);
        }
        /// <summary>
        /// Creates a temporary HFONT from the GDI+ font and deletes it in finally, so the caller
        /// owns nothing afterwards; isDrawGDI only selects which exception type a failure raises.
        /// </summary>
        public static GDI32.TEXTMETRIC GetTextMetrics(System.Drawing.Font drawingFont, bool isDrawGDI = false)
        {
            IntPtr hFont = drawingFont.ToHfont();
            try
            {
                return GetTextMetrics(hFont, isDrawGDI);
            }
            finally
            {
                if (hFont != IntPtr.Zero)
                {
                    GDI32.DeleteObject(hFont);
                }
            }
        }
        /// <summary>
        /// Selects hFont into the DC of a 1x1 bitmap, which is enough for metric queries. A zero
        /// return from SelectObject or a failed GetTextMetrics raises WindowsFontGDIException for
        /// GDI-created fonts, otherwise a Win32Exception carrying the last error. The caller keeps
        /// ownership of hFont.
        /// </summary>
        public static GDI32.TEXTMETRIC GetTextMetrics(IntPtr hFont, bool bIsGDIFont)
        {
            using (Bitmap oBitmap = new Bitmap(1, 1))
            using (Graphics oGraphics = Graphics.FromImage(oBitmap))
            {
                IntPtr hDC = oGraphics.GetHdc();
                IntPtr hOldFont = IntPtr.Zero;
                try
                {
                    hOldFont = GDI32.SelectObject(hDC, hFont);
                    if (hOldFont == IntPtr.Zero)
                    {
                        if (bIsGDIFont)
                        {
                            throw new WindowsFontGDIException();
                        }
                        else
                        {
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                        }
                    }

                    GDI32.TEXTMETRIC tm;
                    if (!GDI32.GetTextMetrics(hDC, out tm))
                    {
                        if (bIsGDIFont)
                        {
                            throw new WindowsFontGDIException();
                        }
                        else
                        {
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                        }
                    }

                    return tm;
                }
                finally
                {
                    // 여기에서 반환 처리
                    GDI32.SelectObject(hDC, hOldFont);
                    // The previous font is put back just above, so hFont is no longer selected
                    // when the caller deletes it; the DC is released here before the using block
                    // disposes the Graphics.
                    if (hDC != IntPtr.Zero)
                    {
                        oGraphics.ReleaseHdc(hDC);
                    }
                }
            }
        }
        /// <summary>
        /// Divides the average character width, and the cell height less internal leading, by 10.
        /// Example: tmAveCharWidth 80, tmHeight 120, tmInternalLeading 20 give a size of 8 by 10.
        /// </summary>
        public static Size GetCharacterAverageSize(GDI32.TEXTMETRIC tm)
        {
            return new System.Windows.Size((double)(tm.tmAveCharWidth / 10.0f), (double)((tm.tmHeight - tm.tmInternalLeading) / 10.0f));
        }

        /// <summary>
        /// Returns the static list itself, so callers see the shared state directly.
        /// </summary>
        public static List<GDI32.FontData> GetAllGDIFonts()
        {
            return allFontData;
        }
        /// <summary>
        /// Like GetAllGDIFonts, these return the live static dictionaries that UpdateDictFontData
        /// fills.
        /// </summary>
        public static Dictionary<String, GDI32.FontData> GetDictFontData()
        {
            return m_oDictFontData;
        }
        public static Dictionary<String, String> GetDictFontConvert()
        {
            return m_oDictFontConvert;
        }
        /// <summary>
        /// Records every reported face, including repeated face names for different charsets, and
        /// returns nonzero so GDI keeps enumerating.
        /// </summary>
        public static int EnumFontFamExProc(ref GDI32.ENUMLOGFONTEX lpelf, ref GDI32.NEWTEXTMETRICEX lpntm, uint FontType, IntPtr lParam)
        {
            allFontData.Add(
                new GDI32.FontData
                {
                    LogFont = lpelf,
                    TextMetric = lpntm,
                    FontType = FontType
                });

            return 1;
        }

        /// <summary>
        /// Keeps only the first record per face name, so the count rises once per new distinct face
        /// and UpdateDictFontData can tell what was added.
        /// </summary>
        public static int EnumFontFamExProcDictFontData(ref GDI32.ENUMLOGFONTEX lpelf, ref GDI32.NEWTEXTMETRICEX lpntm, uint FontType, IntPtr lParam)
        {
            if (m_oDictFontData != null)
            {
                if (!m_oDictFontData.ContainsKey(lpelf.elfLogFont.lfFaceName))
                {
                    m_oDictFontData.Add(lpelf.elfLogFont.lfFaceName,
                        new GDI32.FontData
                        {
                            LogFont = lpelf,
                            TextMetric = lpntm,
                            FontType = FontType
                        });
                }
            }
            return 1;
        }

        /// <summary>
        /// Zero height and width, with default weight, charset, precision, quality and pitch, leave
        /// only the face name to narrow the enumeration; an empty name matches all faces.
        /// </summary>
        private static GDI32.LOGFONT CreateLogFont(String fontname)
        {
            GDI32.LOGFONT oLogFont = new GDI32.LOGFONT();
            oLogFont.lfHeight = 0;
            oLogFont.lfWidth = 0;
            oLogFont.lfEscapement = 0;
            oLogFont.lfOrientation = 0;
            oLogFont.lfWeight = GDI32.FontWeight.FW_DONTCARE;
            oLogFont.lfItalic = false;
            oLogFont.lfUnderline = false;
            oLogFont.lfStrikeOut = false;
            oLogFont.lfCharSet = GDI32.LogFontCharSet.DEFAULT_CHARSET;
            oLogFont.lfOutPrecision = GDI32.FontPrecision.OUT_DEFAULT_PRECIS;
            oLogFont.lfClipPrecision = GDI32.FontClipPrecision.CLIP_DEFAULT_PRECIS;
            oLogFont.lfQuality = GDI32.FontQuality.DEFAULT_QUALITY;
            oLogFont.lfPitchAndFamily = GDI32.FontPitchAndFamily.DEFAULT_PITCH;
            oLogFont.lfFaceName = fontname;
            return oLogFont;
        }

        /// <summary>
        /// The caller owns the returned handle and must pass it to DeleteObject. The face name gets
        /// an explicit terminator and is pinned with fixed so the pointer stays valid during the
        /// call; an empty name returns IntPtr.Zero, which callers treat as no font.
        /// </summary>
        public static unsafe IntPtr CreateLogFont(GDI32.LOGFONT oLogFont)
        {
            // null인 경우, default(size 10) 폰트로 잡혀서 FontList에 없는 폰트에 대해서도 체크 불가 처리
            if (String.IsNullOrEmpty(oLogFont.lfFaceName)) return IntPtr.Zero;
            fixed (char* pFontName = ((oLogFont.lfFaceName + "\0").ToCharArray()))
                return GDI32.CreateFont(oLogFont.lfHeight, oLogFont.lfWidth, oLogFont.lfEscapement, oLogFont.lfOrientation,
                    (int)oLogFont.lfWeight, (uint)(oLogFont.lfItalic ? 1 : 0), (uint)(oLogFont.lfUnderline ? 1 : 0),
                    (uint)(oLogFont.lfStrikeOut ? 1 : 0), (byte)oLogFont.lfCharSet, (byte)oLogFont.lfOutPrecision,
                    (byte)oLogFont.lfClipPrecision, (byte)oLogFont.lfQuality, (byte)oLogFont.lfPitchAndFamily,
                    pFontName);
        }

        /// <summary>
        /// Field-by-field copy taken before callers overwrite height, width, escapement or quality,
        /// so the source LOGFONT keeps its values.
        /// </summary>
        public static GDI32.LOGFONT CloneLogFont(GDI32.LOGFONT oLogFont)
        {
            GDI32.LOGFONT clonedLogFont = new GDI32.LOGFONT();
            clonedLogFont.lfHeight = oLogFont.lfHeight;
            clonedLogFont.lfWidth = oLogFont.lfWidth;
            clonedLogFont.lfEscapement = oLogFont.lfEscapement;
            clonedLogFont.lfOrientation = oLogFont.lfOrientation;
            clonedLogFont.lfWeight = oLogFont.lfWeight;
            clonedLogFont.lfItalic = oLogFont.lfItalic;
            clonedLogFont.lfUnderline = oLogFont.lfUnderline;
            clonedLogFont.lfStrikeOut = oLogFont.lfStrikeOut;
            clonedLogFont.lfCharSet = oLogFont.lfCharSet;
            clonedLogFont.lfOutPrecision = oLogFont.lfOutPrecision;
            clonedLogFont.lfClipPrecision = oLogFont.lfClipPrecision;
            clonedLogFont.lfQuality = oLogFont.lfQuality;
            clonedLogFont.lfPitchAndFamily = oLogFont.lfPitchAndFamily;
            clonedLogFont.lfFaceName = oLogFont.lfFaceName.Clone() as String;
            return clonedLogFont;
        }
        /// <summary>
        /// Measures the LOGFONT as given, with no printer rescaling; the handle is created from a
        /// copy and deleted in finally, and failures raise WindowsFontGDIException because the font
        /// is flagged as GDI-created.
        /// </summary>
        public static GDI32.TEXTMETRIC GetTextMetricsGDI(GDI32.LOGFONT oLogFont)
        {
            IntPtr fPtr = IntPtr.Zero;
            try
            {
                fPtr = CreateLogFont(CloneLogFont(oLogFont));
                return FontService.GetTextMetrics(fPtr, true);
            }
            finally
            {
                if (fPtr != IntPtr.Zero)
                {
                    GDI32.DeleteObject(fPtr);
                }
            }
        }

        /// <summary>
        /// Returns false and a 0x0 size when the font cannot be created or measuring fails. An
        /// exception is rethrown only when IsHandleException is not set.
        /// </summary>
        public static Boolean GetTextSizeGDI(TextDrawingParam oParam, String text, Boolean bIsSetEscapement, Boolean bIsItalic, out GDI32.tagSIZE oSize)
        {
            oSize.cx = 0;
            oSize.cy = 0;

            Graphics graphics = null;
            IntPtr hDC = IntPtr.Zero;
            IntPtr hFont = IntPtr.Zero;

            try
            {
                graphics = Graphics.FromHwnd(IntPtr.Zero);
                hDC = graphics.GetHdc();
                GDI32.LOGFONT oLogFont = FontService.CloneLogFont(oParam.GdiLogfont);
                // fontangle 0 보다 작은 경우, default값 적용
                oLogFont.lfEscapement = (int)((bIsSetEscapement) && (oParam.FontAngle > 0) ? oParam.FontAngle * 10 : 0);
                // sz, dot -> pt
                if (oParam.MLPROCompatible)
                {
                    // Escapement is in tenths of a degree, so FontAngle 45 becomes 450 when
                    // bIsSetEscapement is set, while zero or negative angles stay at 0. The sign
                    // of PrinterDeviceDpm chooses the divisor in GetPrinterFontSizeGDI: it is
                    // passed as is when MLPROCompatible and negated otherwise. A zero width stays
                    // zero so GDI derives the width from the height.
                    oLogFont.lfHeight = FontService.GetPrinterFontSizeGDI(oParam.GdiLogfont.lfHeight, oParam.BaseFontHeight, oParam.PrinterDeviceDpm);
                    oLogFont.lfWidth = oParam.GdiLogfont.lfWidth != 0 ?
                        FontService.GetPrinterFontSizeGDI(oParam.GdiLogfont.lfWidth, oParam.BaseFontWidth, oParam.PrinterDeviceDpm) : 0;
                }
                else
                {
                    oLogFont.lfHeight = FontService.GetPrinterFontSizeGDI(oParam.GdiLogfont.lfHeight, oParam.BaseFontHeight, -oParam.PrinterDeviceDpm);
                    oLogFont.lfWidth = oParam.GdiLogfont.lfWidth != 0 ?
                        FontService.GetPrinterFontSizeGDI(oParam.GdiLogfont.lfWidth, oParam.BaseFontWidth, -oParam.PrinterDeviceDpm) : 0;
                }

                oLogFont.lfQuality = GDI32.FontQuality.NONANTIALIASED_QUALITY;
                hFont = FontService.CreateLogFont(oLogFont);
                // A zero handle from an empty face name skips measuring and ends at the final
                // return false with a 0x0 size.
                if (hFont != IntPtr.Zero)
                {
                    /// 폰트 포인터 지정
                    GDI32.SelectObject(hDC, hFont);
                    // text.Length counts UTF-16 code units, matching the wide-character API; a
                    // null text throws here and is handled by the catch below.
                    Boolean bResult = GDI32.GetTextExtentPoint32W(hDC, text, text.Length, out oSize);

                    // Widening happens only when the caller asks and the LOGFONT is italic: the
                    // width grows by height times cos 70°. Example: cy 20 gives 20 × 0.342 = 6.84,
                    // truncated to 6 extra units.
                    if (bResult && bIsItalic)
                    {
                        if (oLogFont.lfItalic)
                        {
                            double rad = (70 * Const.PI) / 180;
                            oSize.cx += (int)(((double)oSize.cy) * Math.Cos(rad));
                        }
                    }
                    return bResult;
                }
            }
            catch (Exception ex)
            {
                // With IsHandleException set, the exception is dropped and control falls through
                // to return false.
                if (!oParam.IsHandleException)
                {
                    throw;
                }
            }
            finally
            {
                // Cleanup runs on every path, including the return right after measuring.
                if (hFont != IntPtr.Zero) GDI32.DeleteObject(hFont);
                if (graphics != null)
                {
                    if (hDC != IntPtr.Zero) graphics.ReleaseHdc(hDC);
                    graphics.Dispose();
                    graphics = null;
                }
            }
            return false;
        }
        /// <summary>
        /// Like GetTextSizeGDI, but measures with the DC held in refContext. The font is built and
        /// selected only while refContext.FontHandle is zero, so the first call fixes escapement,
        /// size and quality for the life of the context. Later calls reuse that font whatever
        /// oParam holds, and GDIContext.Dispose deletes it. A context made without GDI mode has a
        /// zero Hdc, so the method returns false with a 0x0 size.
        /// </summary>
        public static bool GetTextSizeGDIRefContext(ref GDIContext refContext, TextDrawingParam oParam, string text, Boolean bIsSetEscapement, Boolean bIsItalic, out GDI32.tagSIZE oSize)
        {
            oSize.cx = 0;
            oSize.cy = 0;
            try
            {
                #region GDI
                var hDC = refContext.Hdc;
                if (hDC != IntPtr.Zero)
                {
                    GDI32.LOGFONT oLogFont = FontService.CloneLogFont(oParam.GdiLogfont);
                    // fontangle 0 보다 작은 경우, default값 적용
                    if (refContext.FontHandle == System.IntPtr.Zero)
                    {
                        oLogFont.lfEscapement = (int)((bIsSetEscapement) && (oParam.FontAngle > 0) ? oParam.FontAngle * 10 : 0);
                        // sz, dot -> pt
                        if (oParam.MLPROCompatible)
                        {
                            oLogFont.lfHeight = FontService.GetPrinterFontSizeGDI(oParam.GdiLogfont.lfHeight, oParam.BaseFontHeight, oParam.PrinterDeviceDpm);
                            oLogFont.lfWidth = oParam.GdiLogfont.lfWidth != 0 ?
                                FontService.GetPrinterFontSizeGDI(oParam.GdiLogfont.lfWidth, oParam.BaseFontWidth, oParam.PrinterDeviceDpm) : 0;
                        }
                        else
                        {
                            oLogFont.lfHeight = FontService.GetPrinterFontSizeGDI(oParam.GdiLogfont.lfHeight, oParam.BaseFontHeight, -oParam.PrinterDeviceDpm);
                            oLogFont.lfWidth = oParam.GdiLogfont.lfWidth != 0 ?
                                FontService.GetPrinterFontSizeGDI(oParam.GdiLogfont.lfWidth, oParam.BaseFontWidth, -oParam.PrinterDeviceDpm) : 0;
                        }

                        oLogFont.lfQuality = GDI32.FontQuality.NONANTIALIASED_QUALITY;
                        // If CreateLogFont returns zero for an empty face name, FontHandle stays
                        // zero and the next call builds the font again.
                        refContext.FontHandle = FontService.CreateLogFont(oLogFont);
                        /// 폰트 포인터 지정
                        GDI32.SelectObject(hDC, refContext.FontHandle);
                    }
                    if (hDC != System.IntPtr.Zero)
                    {
                        Boolean bResult = GDI32.GetTextExtentPoint32W(hDC, text, text.Length, out oSize);
                        if (bResult && bIsItalic)
                        {
                            // oLogFont is copied from this call's oParam, so on reuse the italic
                            // check follows the current parameters rather than the font created
                            // earlier.
                            if (oLogFont.lfItalic)
                            {
                                double rad = (70 * Const.PI) / 180;
                                oSize.cx += (int)(((double)oSize.cy) * Math.Cos(rad));
                            }
                        }
                        return bResult;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                if (!oParam.IsHandleException)
                {
                    throw;
                }
            }
            return false;
        }

        /// <summary>
        /// Rescales a LOGFONT height or width. Pixels become tenths of a point via 72/96, snapping
        /// to baseSize×10 when strictly within 10 of it. The value is scaled by |headDensity| over
        /// 3.75 (negative density) or 4.19, rounded, converted back via 96/72, divided by 10 and
        /// given lfSize's sign. Example: lfSize −40, baseSize 30, headDensity 8:
        /// MulDiv(40,72,96)=30, ×10=300, kept; 8×300/4.19=572.8, +0.5 → 573; MulDiv(573,96,72)=764;
        /// /10=76; result −76.
        /// </summary>
        public static Int32 GetPrinterFontSizeGDI(Int32 lfSize, Double baseSize, Double headDensity)
        {
            //lfSize sz, dot -> pt
            long lfSignValue = (lfSize < 0 ? -1 : 1);
            double newDotFontSize = baseSize * 10.0f;
            double dpmm = (headDensity < 0) ? 3.75 : 4.19;

            double tmpPointSize = Kernel32.MulDiv(Math.Abs(lfSize), 72, 96) * 10;
            if ((tmpPointSize - 10) < newDotFontSize && (tmpPointSize + 10) > newDotFontSize)
                tmpPointSize = newDotFontSize;
            return (Kernel32.MulDiv((int)((Math.Abs(headDensity) * tmpPointSize) / dpmm + 0.5), 96, 72) / 10) * (int)lfSignValue;
        }

        /// <summary>
        /// Computes the bounding box of a width×height rectangle rotated by angle degrees; each
        /// projection is truncated to int, and the four sign branches add absolute values.
        /// angleLocation is the rotation origin's offset inside the box, chosen by quadrant; angles
        /// of 0 or less or above 270 use the last branch. Example: 100×20 at 30° gives x=86, x2=10,
        /// y2=50, y=17, a 96×67 box and location (0,50).
        /// </summary>
        public static void GetSizeToAngleGDI(double angle, Size size, out Point angleLocation, out Size angleSize)
        {
            angleLocation = new Point(0, 0);
            angleSize = new Size(size.Width, size.Height);
            double angle2rad = angle * Const.PI / 180;
            int x = (int)(size.Width * Math.Cos(angle2rad));
            int x2 = (int)(size.Height * Math.Sin(angle2rad));
            int y2 = (int)(size.Width * Math.Sin(angle2rad));
            int y = (int)(size.Height * Math.Cos(angle2rad));

            if (x2 >= 0 && x >= 0) angleSize.Width = (x + x2);
            else if (x2 < 0 && x >= 0) angleSize.Width = (x - x2);
            else if (x2 >= 0 && x < 0) angleSize.Width = (-x + x2);
            else angleSize.Width = (-x - x2);

            if (y >= 0 && y2 >= 0) angleSize.Height = y2 + y;
            else if (y < 0 && y2 >= 0) angleSize.Height = (y2 - y);
            else if (y >= 0 && y2 < 0) angleSize.Height = (-y2 + y);
            else angleSize.Height = (-y2 - y);

            if (angle > 0 && angle <= 90) angleLocation = new Point(0, y2);
            else if (angle > 90 && angle <= 180) angleLocation = new Point(-x, angleSize.Height);
            else if (angle > 180 && angle <= 270) angleLocation = new Point(angleSize.Width, -y);
            else angleLocation = new Point(-x2, 0);
        }

        /// <summary>
        /// Rounds the width up to the next multiple of 16 and leaves the height unchanged. Example:
        /// width 100 gives (6+1)×16 = 112, and 96 stays 96. The remainder is truncated before the
        /// test, so 96.5 also stays 96.5.
        /// </summary>
        public static Size GetPrintSizeGDI(Size size)
        {
            Size returnSize = new Size(size.Width, size.Height);
            if ((int)(size.Width % 16) != 0)
            {
                returnSize.Width = ((int)(size.Width / 16) + 1) * 16;
            }
            return returnSize;
        }

        /// <summary>
        /// Converts a pixel height to points at 96 DPI, or at the desktop DPI when
        /// ignoreDpiSettings is false; the sign is dropped, so −16 gives 12.
        /// </summary>
        public static double ToPointGDI(double fontHeight, Boolean ignoreDpiSettings = true)
        {
            double actualDpi = Const.DPI;
            if (!ignoreDpiSettings)
            {
                actualDpi = DpiResolver.DesktopWindowDpiX;
            }

            return (Math.Abs(fontHeight) * Const.DTP) / actualDpi;
        }
        /// <summary>
        /// Inverse of ToPointGDI but keeps the sign: 12 gives 16 at 96 DPI.
        /// </summary>
        public static double ToDotGDI(double fontHeight, Boolean ignoreDpiSettings = true)
        {
            double actualDpi = Const.DPI;
            if (!ignoreDpiSettings)
            {
                actualDpi = DpiResolver.DesktopWindowDpiX;
            }

            return (fontHeight * actualDpi) / Const.DTP;
        }

        /// <summary>
        /// Scans allFontData for exact, case-sensitive face-name matches and returns true with the
        /// first entry that has the requested charset, collecting other-charset entries of the face
        /// before it. When CharSet is 1 the result is true even if no face matches, and any
        /// collected entry replaces FontData with the first of them. An empty name returns false
        /// with a default FontData.
        /// </summary>
        public static Boolean IsSupportCharset(String FontName, Byte CharSet, out GDI32.FontData FontData)
        {
            Boolean bRetVal = false;
            FontData = default(GDI32.FontData);
            List<GDI32.FontData> listResult = new List<GDI32.FontData>();

            if (String.IsNullOrEmpty(FontName))
            {
                return bRetVal;
            }

            if (allFontData.Count() > 0)
            {
                foreach (GDI32.FontData listInfo in allFontData)
                {
                    GDI32.FontData oFontInfo = listInfo;
                    if (FontName.Equals(oFontInfo.LogFont.elfLogFont.lfFaceName))
                    {
                        if ((Byte)oFontInfo.LogFont.elfLogFont.lfCharSet == CharSet)
                        {
                            bRetVal = true;
                            FontData = oFontInfo;
                            break;
                        }

                        listResult.Add(oFontInfo);
                    }
                }
            }

            if (CharSet == 1)
            {
                if (listResult.Count() > 0)
                {
                    FontData = listResult.First();
                }
                bRetVal = true;
            }
            return bRetVal;
        }

        /// <summary>
        /// True when the name is already in the conversion map; otherwise UpdateDictFontData runs
        /// once and the map is checked again. A name whose face was cached earlier under another
        /// name adds no entry, so it stays false here.
        /// </summary>
        public static Boolean IsExistLocaleFontName(String sFontName)
        {
            Boolean bRetVal = false;
            if (!String.IsNullOrEmpty(sFontName))
            {
                if (GetDictFontConvert().ContainsKey(sFontName))
                {
                    bRetVal = true;
                }
                else
                {
                    UpdateDictFontData(sFontName);
                    if (GetDictFontConvert().ContainsKey(sFontName))
                    {
                        bRetVal = true;
                      
                    }
                }
            }

            return bRetVal;
        }

    }
}
