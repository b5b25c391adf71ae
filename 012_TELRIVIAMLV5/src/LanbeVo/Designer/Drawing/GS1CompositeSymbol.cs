/*
 * Renders GS1 DataBar, UPC/EAN and GS1-128 symbols with composite components by passing a symbol
 * type code, bar width, bar height and segment count to a native encoder that draws onto a GDI
 * device context. Encoding runs twice: first onto a 1x1 bitmap to measure the symbol, then onto a
 * bitmap of that size, which is cached in mSymbolBitmap and blitted with white made transparent
 * and black recoloured. Bar width and height come either from the caller or are derived from a
 * target area by OptimizeSize. One static lock serializes the cache and native calls across
 * instances.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
 
namespace LanbeVo.Designer.Drawing
{
    public class GS1CompositeSymbol
    {
        /// <summary>
        /// Shared by all GS1CompositeSymbol instances, so only one thread at a time touches any
        /// cache or the native encoder.
        /// </summary>
        private static object m_oLockObject = new object();

        private SymbolTypes mSymbolType;
        /// <summary>
        /// Raw value; the Segment property decides what is actually sent to the encoder.
        /// </summary>
        private int mSegment;
        /// <summary>
        /// Never null after construction: a null argument becomes an empty array.
        /// </summary>
        private byte[] mData;
        private int mBarWidth;
        private int mBarHeight;
        /// <summary>
        /// Cached render at mBarWidth × mBarHeight; null forces the next private Draw to re-encode.
        /// </summary>
        private Bitmap mSymbolBitmap;

        /// <summary>
        /// Passed by ref to native code, so this field order and these types are a binary contract;
        /// dtp is valid only while the data is pinned.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct CCS
        {
            public short Type;
            public short Minb;
            public short Height;
            public unsafe byte* dtp;
            public short dt_len;
            public short Segment;
        }

        /// <summary>
        /// Receives the rendered width and height, which are then used as bitmap pixel dimensions.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct RSIZE
        {
            public short width;
            public short height;
        }

        public enum SymbolTypes {
            GS1DatabarOmnidirectional,
            GS1DatabarTruncated,
            GS1DatabarStacked,
            GS1DatabarStackedOmnidirectional,
            GS1DatabarLimited,
            GS1DatabarExpanded,
            GS1DatabarExpandedStacked,
            UpcA,
            UpcE,
            Ean13,
            Ean8,
            GS1128CCAB,
            GS1128CCC,
        }


        /// <summary>
        /// Same entry point in 32-bit and 64-bit libraries; the inner Draw chooses one by process
        /// bitness.
        /// </summary>
        [DllImport("BCD32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe short CC_Encode(IntPtr hDC, ref CCS cc, ref RSIZE rs);

        [DllImport("BCD64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe short CC_Encode_x64(IntPtr hDC, ref CCS cc, ref RSIZE rs);


        public GS1CompositeSymbol(SymbolTypes symbolType, int segment, byte[] data)
        {
            mSymbolType = symbolType;
            mSegment = segment;
            mData = data;
            if (mData == null) {
                mData = new byte[0];
            }
        }

        public SymbolTypes SymbolType
        {
            get {
                return mSymbolType;
            }
        }

        /// <summary>
        /// Only the expanded stacked type uses the stored value; every other type, or a stored 0,
        /// yields 22. Example: ExpandedStacked with 8 gives 8, while Ean13 with 8 gives 22.
        /// </summary>
        public int Segment
        {
            get {
                int rc;
                if (mSymbolType == SymbolTypes.GS1DatabarExpandedStacked) {
                    rc = mSegment;
                }
                else {
                    rc = 0;
                }
                if (rc == 0) {
                    rc = 22;
                }
                return rc;
            }
        }

        public byte[] Data
        {
            get {
                return mData;
            }
        }

        public int BarWidth
        {
            get {
                return mBarWidth;
            }
        }

        public int BarHeight
        {
            get {
                return mBarHeight;
            }
        }

        /// <summary>
        /// Zero sizes make the private Draw render at width 1 and height 1 and derive bar sizes
        /// that fit size, stored in BarWidth/BarHeight. It returns false only on encoding failure.
        /// </summary>
        public bool OptimizeSize(Size size)
        {
            return !Draw(0, 0, size, null, Color.Black).IsEmpty;
        }

        public Size GetDrawingSize(int barWidth, int barHeight)
        {
            // Rejects non-positive input, which the private Draw would treat as fit-to-size.
            if (barWidth <= 0 || barHeight <= 0) {
                return Size.Empty;
            }
            return Draw(barWidth, barHeight, Size.Empty, null, Color.Black);
        }

        /// <summary>
        /// Returns the encoder's raw status (0 on success, -1 on exception) from a throwaway 1x1
        /// render, without touching the cache.
        /// </summary>
        public int GetSymbolDrawingResult(int barWidth, int barHeight)
        {
            lock (m_oLockObject) {
                int nBCDResult = -1;
                using (Bitmap bmp = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format24bppRgb)) {
                    using (Graphics g = Graphics.FromImage(bmp)) {
                        Draw(barWidth, barHeight, g, out nBCDResult);
                    }
                }
                return nBCDResult;
            }
        }

        public bool Draw(int barWidth, int barHeight, Graphics g, Color foreColor)
        {
            if (barWidth <= 0 || barHeight <= 0) {
                return false;
            }
            return !Draw(barWidth, barHeight, Size.Empty, g, foreColor).IsEmpty;
        }

        /// <summary>
        /// Keeps the cache in step with the requested bar sizes, blits to g when given, and in fit
        /// mode derives new sizes. Returns the bitmap's pixel size, or Size.Empty if encoding
        /// failed.
        /// </summary>
        private Size Draw(int barWidth, int barHeight, Size size, Graphics g, Color foreColor)
        {
            Size rc = Size.Empty;
            lock (m_oLockObject) {
                // Zero sizes always force a fresh render at 1; changed sizes invalidate the cache.
                if (barWidth <= 0 || barHeight <= 0) {
                    mSymbolBitmap = null;
                }
                else if (barWidth != mBarWidth || barHeight != mBarHeight) {
                    mSymbolBitmap = null;
                }
                // The encoder never sees a bar size below 1.
                mBarWidth = Math.Max(1, barWidth);
                mBarHeight = Math.Max(1, barHeight);

                // Measure pass on a 1x1 surface, then a render into a bitmap of exactly that size;
                // if either fails, the cache stays null.
                if (mSymbolBitmap == null) {
                    Size rcDrawSize;
                    using (Bitmap virtualBMP = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format24bppRgb)) {
                        using (Graphics virtualGraphics = Graphics.FromImage(virtualBMP)) {
                            int nBCDResult;
                            rcDrawSize = Draw(mBarWidth, mBarHeight, virtualGraphics, out nBCDResult);
                        }
                    }
                    if (rcDrawSize.IsEmpty) {
                        return Size.Empty;
                    }
                    mSymbolBitmap = new Bitmap(rcDrawSize.Width, rcDrawSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    using (Graphics bmpGraphics = Graphics.FromImage(mSymbolBitmap)) {
                        int nBCDResult;
                        rcDrawSize = Draw(mBarWidth, mBarHeight, bmpGraphics, out nBCDResult);
                    }
                    if (rcDrawSize.IsEmpty) {
                        mSymbolBitmap = null;
                        return Size.Empty;
                    }
                }

                // Exact white becomes transparent and exact black becomes foreColor; other pixels
                // are drawn unchanged, at the origin and at native size.
                if (g != null) {
                    System.Drawing.Imaging.ImageAttributes wmp = new System.Drawing.Imaging.ImageAttributes();
                    System.Drawing.Imaging.ColorMap map1 = new System.Drawing.Imaging.ColorMap();
                    map1.OldColor = System.Drawing.Color.White;
                    map1.NewColor = Color.Transparent;
                    System.Drawing.Imaging.ColorMap map2 = new System.Drawing.Imaging.ColorMap();
                    map2.OldColor = System.Drawing.Color.Black;
                    map2.NewColor = foreColor;
                    System.Drawing.Imaging.ColorMap[] remapTable = new System.Drawing.Imaging.ColorMap[] { map1, map2 };
                    wmp.SetRemapTable(remapTable, System.Drawing.Imaging.ColorAdjustType.Bitmap);
                    Rectangle dest = new System.Drawing.Rectangle(0, 0, mSymbolBitmap.Width, mSymbolBitmap.Height);
                    g.DrawImage(
                        mSymbolBitmap,
                        dest,
                        0,
                        0,
                        mSymbolBitmap.Width,
                        mSymbolBitmap.Height,
                        System.Drawing.GraphicsUnit.Pixel,
                        wmp);
                }

                // The width was rendered at 1, so the integer ratio gives whole pixels per bar.
                // Example: target width 100 and bitmap width 50 give 2.
                if (barWidth <= 0) {
                    barWidth = size.Width / mSymbolBitmap.Width;
                    barWidth = Math.Max(1, barWidth);
                }

                if (barHeight <= 0) {
                    // Subtracts the bitmap height scaled by the new width, then adds rows per
                    // width step. Example: target 200, bitmap height 30 and barWidth 2 give (200 -
                    // 60) / 2 + 1 = 71, and a negative result clamps to 1.
                    barHeight = (size.Height - mSymbolBitmap.Height * barWidth) / barWidth + 1;
                    barHeight = Math.Max(1, barHeight);
                }

                rc = mSymbolBitmap.Size;

                // Saving derived sizes clears the cache so the next draw re-encodes; rc keeps the
                // size rendered at 1.
                if (mBarWidth != barWidth) {
                    mBarWidth = barWidth;
                    mSymbolBitmap = null;
                }
                if (mBarHeight != barHeight) {
                    mBarHeight = barHeight;
                    mSymbolBitmap = null;
                }
            }
            return rc;
        }

        [HandleProcessCorruptedStateExceptions]
        private unsafe Size Draw(int barWidth, int barHeight, Graphics g, out int BCDResult)
        {
            BCDResult = -1;

            CCS cc;

            // Both expanded variants share one code; they differ only through the Segment value
            // sent.
            switch (mSymbolType) {
            case SymbolTypes.GS1DatabarOmnidirectional:
                cc.Type = 1;
                break;
            case SymbolTypes.GS1DatabarTruncated:
                cc.Type = 2;
                break;
            case SymbolTypes.GS1DatabarStacked:
                cc.Type = 3;
                break;
            case SymbolTypes.GS1DatabarStackedOmnidirectional:
                cc.Type = 4;
                break;
            case SymbolTypes.GS1DatabarLimited:
                cc.Type = 5;
                break;
            case SymbolTypes.GS1DatabarExpanded:
            case SymbolTypes.GS1DatabarExpandedStacked:
                cc.Type = 6;
                break;
            case SymbolTypes.UpcA:
                cc.Type = 7;
                break;
            case SymbolTypes.UpcE:
                cc.Type = 8;
                break;
            case SymbolTypes.Ean13:
                cc.Type = 9;
                break;
            case SymbolTypes.Ean8:
                cc.Type = 10;
                break;
            case SymbolTypes.GS1128CCAB:
                cc.Type = 11;
                break;
            case SymbolTypes.GS1128CCC:
                cc.Type = 12;
                break;
            default:
                // Enum values outside the list throw before any HDC is taken.
                throw new InvalidOperationException();
            }
            // Narrowed to short, so values beyond the Int16 range do not reach the encoder
            // unchanged.
            cc.Minb = (short)barWidth;
            cc.Height = (short)barHeight;
            cc.Segment = (short)Segment;

            Size size = new Size();

            // g is unusable for GDI+ while the HDC is held, so it is released in finally.
            IntPtr hDC = g.GetHdc();
            try {
                byte[] data = mData;

                if (data.Length == 0) {
                    // Pinning an empty array gives a null pointer, so one zero byte stands in;
                    // dt_len still uses mData.Length, which is 0.
                    data = new byte[1];
                    data[0] = 0;
                }
                   
                // Keeps the array fixed in memory while the encoder reads it through dtp.
                fixed (byte* pData = data) {
                    cc.dtp = pData;
                    cc.dt_len = (short)mData.Length;

                    RSIZE rs = new RSIZE();
                    int BCDResult0 = -1;
                    // HandleProcessCorruptedStateExceptions lets the empty catch also absorb
                    // access violations from native code, which leaves the status at -1.
                    try {
                        if (Environment.Is64BitProcess) {
                            BCDResult0 = CC_Encode_x64(hDC, ref cc, ref rs);
                        }
                        else {
                            BCDResult0 = CC_Encode(hDC, ref cc, ref rs);
                        }
                    }
                    catch {
                    }
                    // RSIZE is trusted only on status 0; otherwise an empty size is returned.
                    if (BCDResult0 == 0) {
                        size.Width = rs.width;
                        size.Height = rs.height;
                    }
                    BCDResult = BCDResult0;
                }
            }
            finally {
                g.ReleaseHdc(hDC);
            }

            return size;
        }
    }
}
