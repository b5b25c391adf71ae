/*
 * Renders a Data Matrix symbol (plain ECC200 or GS1) by passing cell sizes, grid dimensions and
 * the payload to a native encoder that draws onto a GDI device context. The encoder runs in two
 * passes: first onto a throwaway 1x1 bitmap to learn the pixel size, then onto a bitmap of exactly
 * that size, which is cached in mSymbolBitmap. Callers then blit the cache with white turned
 * transparent and black recoloured. Cell sizes are either given by the caller or derived from a
 * target area by OptimizeSize. All cache and native work is serialized on one static lock.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
 
namespace LanbeVo.Designer.Drawing
{
    public class DataMatrixSymbol
    {
        /// <summary>
        /// Static, so every DataMatrixSymbol instance shares this one lock; the cache fields and
        /// native calls are never entered concurrently from two threads.
        /// </summary>
        private static object m_oLockObject = new object();

        private SymbolTypes mSymbolType;
        private int mCellsPerLine;
        private int mCellLineCount;
        /// <summary>
        /// Never null after construction: a null argument is replaced by an empty array.
        /// </summary>
        private byte[] mData;
        /// <summary>
        /// Data shorter than this is padded with zero bytes up to this length before encoding.
        /// </summary>
        private int mMinDataLength;
        
        private int mHorizontalCellSize;
        private int mVerticalCellSize;
        /// <summary>
        /// Cached render at mHorizontalCellSize × mVerticalCellSize; null means the next private
        /// Draw must re-encode before it can blit.
        /// </summary>
        private Bitmap mSymbolBitmap;

        /// <summary>
        /// Sequential layout is passed by ref to the native encoder, so field order and types must
        /// stay as they are; dtp is only valid while the data array is pinned in the inner Draw.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct DTCS
        {
            public short Fid;
            public short Ecc;
            public short Hcel;
            public short Pcel;
            public short Celc;
            public short Cell;
            public short Mirr;
            public short Gcel;
            public short GS1Enable;
            public unsafe byte* dtp;
            public short len;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct RSIZE
        {
            public short width;
            public short height;
        }

        public enum SymbolTypes {
            DataMatrixECC200,
            GS1DataMatrix,
        }

        /// <summary>
        /// The 32-bit and 64-bit libraries export the same call; the inner Draw picks one at
        /// runtime by process bitness.
        /// </summary>
        [DllImport("BCD32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe short DATA_Encode(IntPtr HDC, ref DTCS dtc, ref RSIZE rs);

        [DllImport("BCD64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe short DATA_Encode_x64(IntPtr HDC, ref DTCS dtc, ref RSIZE rs);


        public DataMatrixSymbol(
            SymbolTypes symbolType,
            int cellsPerLine,
            int cellLineCount,
            byte[] data,
            int minDataLength)
        {
            mSymbolType = symbolType;
            mCellsPerLine = cellsPerLine;
            mCellLineCount = cellLineCount;
            mData = data;
            if (mData == null) {
                mData = new byte[0];
            }
            mMinDataLength = minDataLength;
        }
        
        public SymbolTypes SymbolType
        {
            get {
                return mSymbolType;
            }
        }

        public int CellsPerLine
        {
            get {
                return mCellsPerLine;
            }
        }

        public int CellLineCount
        {
            get {
                return mCellLineCount;
            }
        }

        public byte[] Data
        {
            get {
                return mData;
            }
        }

        public int MinDataLength 
        {
            get {
                return mMinDataLength;
            }
        }

        public int HorizontalCellSize
        {
            get {
                return mHorizontalCellSize;
            }
        }

        public int VerticalCellSize
        {
            get {
                return mVerticalCellSize;
            }
        }
 
        /// <summary>
        /// Passes zero cell sizes, so the private Draw renders at 1×1 cells and derives cell sizes
        /// that fit size, leaving them in HorizontalCellSize/VerticalCellSize. It returns false
        /// only when encoding fails.
        /// </summary>
        public bool OptimizeSize(Size size)
        {
            return !Draw(0, 0, size, null, Color.Black).IsEmpty;
        }

        public Size GetDrawingSize(int horizontalCellSize, int verticalCellSize)
        {
            // Non-positive sizes are rejected here; the private Draw would otherwise treat them as
            // "derive from size", and Size.Empty would give zero.
            if (horizontalCellSize <= 0 || verticalCellSize <= 0) {
                return Size.Empty;
            }
            return Draw(horizontalCellSize, verticalCellSize, Size.Empty, null, Color.Black);
        }

        /// <summary>
        /// Returns the encoder's raw status (0 on success, -1 if the call threw or was skipped)
        /// from a render into a throwaway 1x1 bitmap, leaving the cache untouched.
        /// </summary>
        public int GetSymbolDrawingResult(int nHorizontalCellSize, int nVerticalCellSize)
        {
            lock (m_oLockObject) {
                int nBCDResult = -1;
                using (Bitmap bmp = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format24bppRgb)) {
                    using (Graphics g = Graphics.FromImage(bmp)) {
                        Draw(nHorizontalCellSize, nVerticalCellSize, g, out nBCDResult);
                    }
                }
                return nBCDResult;
            }
        }

        public bool Draw(int horizontalCellSize, int verticalCellSize, Graphics g, Color foreColor)
        {
            if (horizontalCellSize <= 0 || verticalCellSize <= 0) {
                return false;
            }
            return !Draw(horizontalCellSize, verticalCellSize, Size.Empty, g, foreColor).IsEmpty;
        }

        /// <summary>
        /// Core path: ensures the cache matches the requested cell sizes, optionally blits it to g,
        /// then handles the zero-size "fit to size" case. Returns the pixel size of the bitmap
        /// used, or Size.Empty if encoding failed.
        /// </summary>
        private Size Draw(int horizontalCellSize, int verticalCellSize, Size size, Graphics g, Color foreColor)
        {
            Size rc = Size.Empty;
            lock (m_oLockObject) {
                // Zero sizes always force a fresh 1×1-cell render; changed sizes invalidate the
                // cache.
                if (horizontalCellSize <= 0 || verticalCellSize <= 0) {
                    mSymbolBitmap = null;
                }
                else if (horizontalCellSize != mHorizontalCellSize || verticalCellSize != mVerticalCellSize) {
                    mSymbolBitmap = null;
                }
                // Clamped to at least 1 so the encoder never receives a zero cell size.
                mHorizontalCellSize = Math.Max(1, horizontalCellSize);
                mVerticalCellSize = Math.Max(1, verticalCellSize);

                // First pass measures on a 1x1 surface; the second renders into a bitmap of
                // exactly the measured size. A failure in either pass leaves the cache null.
                if (mSymbolBitmap == null) {
                    Size rcDrawSize;
                    using (Bitmap virtualBMP = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format24bppRgb)) {
                        using (Graphics virtualGraphics = Graphics.FromImage(virtualBMP)) {
                            int nBCDResult;
                            rcDrawSize = Draw(mHorizontalCellSize, mVerticalCellSize, virtualGraphics, out nBCDResult);
                        }
                    }
                    if (rcDrawSize.IsEmpty) {
                        return Size.Empty;
                    }
                    mSymbolBitmap = new Bitmap(rcDrawSize.Width, rcDrawSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    using (Graphics bmpGraphics = Graphics.FromImage(mSymbolBitmap)) {
                        int nBCDResult;
                        rcDrawSize = Draw(mHorizontalCellSize, mVerticalCellSize, bmpGraphics, out nBCDResult);
                    }
                    if (rcDrawSize.IsEmpty) {
                        mSymbolBitmap = null;
                        return Size.Empty;
                    }
                }

                // Pixels exactly white become transparent and exactly black take foreColor; any
                // other colour is drawn unchanged. The image is placed at the origin at its native
                // pixel size.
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

                // Fit mode: the bitmap was rendered at 1 cell per module, so dividing the target
                // by its size gives whole cells per module. Example: target 200×100 and bitmap
                // 20×20 give 10 horizontal and 5 vertical, with a minimum of 1.
                if (horizontalCellSize <= 0) {
                    horizontalCellSize = size.Width / mSymbolBitmap.Width;
                    horizontalCellSize = Math.Max(1, horizontalCellSize);
                }

                if (verticalCellSize <= 0) {
                    verticalCellSize = size.Height / mSymbolBitmap.Height;
                    verticalCellSize = Math.Max(1, verticalCellSize);
                }

                rc = mSymbolBitmap.Size;

                // Storing derived sizes clears the cache, so the next draw re-encodes at them; rc
                // still reports the size rendered at 1 cell.
                if (mHorizontalCellSize != horizontalCellSize) {
                    mHorizontalCellSize = horizontalCellSize;
                    mSymbolBitmap = null;
                }
                if (mVerticalCellSize != verticalCellSize) {
                    mVerticalCellSize = verticalCellSize;
                    mSymbolBitmap = null;
                }

            }
            return rc;
        }

        [HandleProcessCorruptedStateExceptions]
        private unsafe Size Draw(int horizontalCellSize, int verticalCellSize, Graphics g, out int BCDResult)
        {
            BCDResult = -1;

            DTCS dtc;

            // Fid, Ecc, Mirr and Gcel are fixed for every call; only the cell sizes, grid
            // dimensions and GS1 flag vary.
            dtc.Fid = 1;
            dtc.Ecc = 26;
            // Narrowed to short; values outside the Int16 range do not reach the encoder
            // unchanged.
            dtc.Hcel = (short)horizontalCellSize;
            dtc.Pcel = (short)verticalCellSize;
            dtc.Celc = (short)mCellsPerLine;
            dtc.Cell = (short)mCellLineCount;
            dtc.Mirr = 0;
            dtc.Gcel = 1;

            switch (mSymbolType) {
            case SymbolTypes.DataMatrixECC200:
                dtc.GS1Enable = 0;
                break;

            case SymbolTypes.GS1DataMatrix:
                dtc.GS1Enable = 1;
                break;

            default:
                // Only the two enum values are supported; any cast-in value throws before the HDC
                // is taken.
                throw new InvalidOperationException();
            }

            Size size = new Size();

            // While the HDC is held, g cannot be used for GDI+ drawing, so it is released in
            // finally even if encoding fails.
            IntPtr hDC = g.GetHdc();
            try {
                byte[] data;

                // Example: 5 data bytes with MinDataLength 8 give an 8-byte buffer ending in 3
                // zero bytes.
                int length = Math.Max(mData.Length, mMinDataLength);

                if (mSymbolType == SymbolTypes.GS1DataMatrix) {
                    // The GS1 form prepends two fixed bytes, and the length sent includes them, so
                    // 5 data bytes with minimum 0 send 7.
                    length += 2;
                    data = new byte[length];
                    data[0] = 27;
                    data[1] = 49;
                    if (mData.Length != 0) {
                        Array.Copy(mData, 0, data, 2, mData.Length);
                    }
                }
                else {
                    data = new byte[length];
                    if (mData.Length != 0) {
                        Array.Copy(mData, 0, data, 0, mData.Length);
                    }
                }

                if (data.Length == 0) {
                    // A zero-length array would pin to a null pointer, so one zero byte is
                    // substituted; the length sent stays 0.
                    data = new byte[1];
                    data[0] = 0;
                }

                // Pinning keeps the array from moving while the encoder reads it through dtp.
                fixed (byte* pData = data) {
                    dtc.dtp = pData;
                    dtc.len = (short)length;

                    int BCDResult0;

                    RSIZE rs = new RSIZE();
                    if (pData == null) {
                        BCDResult0 = -1;
                    }
                    else {
                        try {
                            // Loads the library matching the process bitness.
                            if (Environment.Is64BitProcess) {
                                BCDResult0 = DATA_Encode_x64(hDC, ref dtc, ref rs);
                            }
                            else {
                                BCDResult0 = DATA_Encode(hDC, ref dtc, ref rs);
                            }
                        }
                        catch {
                            // HandleProcessCorruptedStateExceptions lets this catch also trap
                            // access violations raised inside the native call, reporting them as
                            // -1.
                            BCDResult0 = -1;
                        }
                    }
                    // RSIZE is read only on success, so any nonzero status yields Size.Empty.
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
