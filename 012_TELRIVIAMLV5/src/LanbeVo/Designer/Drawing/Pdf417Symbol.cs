/*
 * Renders PDF417 or MicroPDF417 symbols through a native encoder in BCD32.dll or BCD64.dll, picked
 * by process bitness. The encoder draws onto a GDI device context and reports the symbol's size
 * for the given module width and pitch. The private Draw overload builds and caches a bitmap in
 * two passes: measure on a 1x1 surface, then render at the exact size. That bitmap is recolored
 * onto the caller's Graphics. The cache is invalidated whenever the module width or pitch changes.
 * OptimizeSize uses the same path with zero modules to derive module values from a target size. A
 * static lock serializes all of this across instances.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace LanbeVo.Designer.Drawing
{
    //This file relies on the "BCD32.DLL" file that comes with TELRIVIA RTU, not with MLCommon

    public class Pdf417Symbol
    {

        #region CBC64 Functions

        /// <summary>
        /// With Pack = 4 in a 64-bit process, the six leading shorts end at offset 12 and dtp
        /// starts there. Default packing would move it to 16, so this layout must match the native
        /// encoder's.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
        struct PDFS
        {
            public short Minm;
            public short Minp;
            public short Ecc;
            public short Dcw;
            public short Smw;
            public short Cds;
            public unsafe byte* dtp;
            public short len;
            public short Micro;
            public short Binary;
        };

        /// <summary>
        /// The encoder writes the symbol's width and height here. The code reads them only on a 0
        /// return.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
        struct RSIZE
        {
            public short width;
            public short height;
        }

        /// <summary>
        /// This is the 32-bit entry point; PDF_Encode_x64 is its 64-bit twin. A return of 0 is
        /// treated as success.
        /// </summary>
        [DllImport("BCD32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        unsafe private static extern short PDF_Encode(IntPtr hDC, PDFS* pdf, RSIZE* rs);

        [DllImport("BCD64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        unsafe private static extern short PDF_Encode_x64(IntPtr hDC, PDFS* pdf, RSIZE* rs);

        #endregion

        #region Public Enumerated Type Declarations

        public enum SymbolTypes
        {
            Pdf417,
            MicroPdf417,
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// A null data array becomes empty so later Length reads and fixed blocks work. The other
        /// settings are stored unchecked and later narrowed to short.
        /// </summary>
        public Pdf417Symbol(SymbolTypes symbolType, int securityLevel, int dataCodeWord, int symbolLineCount, bool reduced, bool binaryMode, byte[] data)
        {
            mSymbolType = symbolType;
            mSecurityLevel = securityLevel;
            mDataCodeWord = dataCodeWord;
            mSymbolLineCount = symbolLineCount;
            mReduced = reduced;
            mBinaryMode = binaryMode;
            mData = data; if (mData == null) mData = new byte[0];
        }

        #endregion

        #region Public Fields

        public SymbolTypes SymbolType { get { return mSymbolType; } }
        public int SecurityLevel { get { return mSecurityLevel; } }
        public int DataCodeWord { get { return mDataCodeWord; } }
        public int SymbolLineCount { get { return mSymbolLineCount; } }
        public bool Reduced { get { return mReduced; } }
        public bool BinaryMode { get { return mBinaryMode; } }
        public byte[] Data { get { return mData; } }

        /// <summary>
        /// These hold the module width and pitch of the last draw or measure, or the values
        /// computed by OptimizeSize.
        /// </summary>
        public int MinModuleWidth { get { return mMinModuleWidth; } }
        public int MinModulePitch { get { return mMinModulePitch; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Stores module values that scale the symbol toward size. With size 300x100 and a symbol
        /// of 120x30 at module 1x1, width becomes 300/120 = 2 and pitch becomes 100/30 = 3. Read
        /// the results through MinModuleWidth and MinModulePitch. The return value is only whether
        /// encoding succeeded.
        /// </summary>
        public bool OptimizeSize(Size size)
        {
            return !Draw(0, 0, size, null, Color.Black).IsEmpty;
        }

        /// <summary>
        /// Non-positive module values are rejected here because the shared Draw path would treat
        /// them as an optimize request.
        /// </summary>
        public Size GetDrawingSize(int minModuleWidth, int minModulePitch)
        {
            if (minModuleWidth <= 0 || minModulePitch <= 0)
                return Size.Empty;
            return Draw(minModuleWidth, minModulePitch, Size.Empty, null, Color.Black);
        }

        //---------------------------------------------------------------------
        public int GetSymbolDrawingResult(int nMinModuleWidth, int nMinModulePitch)
        {
            // Module values go straight to the encoder without clamping, and the call returns its
            // raw code, or -1 if it threw. The cached bitmap is not touched.
            lock (m_oLockObject)
            {
                int nBCDResult = -1;
                using (Bitmap bmp = new Bitmap(1, 1, PixelFormat.Format24bppRgb))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        Draw(nMinModuleWidth, nMinModulePitch, g, out nBCDResult);
                    }
                }
                return nBCDResult;
            }
        }

        /// <summary>
        /// Returns false for non-positive module values or when encoding fails.
        /// </summary>
        public bool Draw(int minModuleWidth, int minModulePitch, Graphics g, Color foreColor)
        {
            if (minModuleWidth <= 0 || minModulePitch <= 0)
                return false;
            return !Draw(minModuleWidth, minModulePitch, Size.Empty, g, foreColor).IsEmpty;
        }

        #endregion

        #region Private Methods

        private Size Draw(int minModuleWidth, int minModulePitch, Size size, Graphics g, Color foreColor)
        {
            Size symbolSize = Size.Empty;

            lock (m_oLockObject)
            {
                // A non-positive value means optimize, which always forces a rebuild. Changed
                // module values also invalidate the cached bitmap. Equal values reuse it.
                if (minModuleWidth <= 0 || minModulePitch <= 0)
                    mSymbolBitmap = null;
                else if (minModuleWidth != mMinModuleWidth || minModulePitch != mMinModulePitch)
                    mSymbolBitmap = null;

                // The stored values are clamped to at least 1 before encoding. On the optimize
                // path the symbol is therefore built at 1x1 modules.
                mMinModuleWidth = Math.Max(1, minModuleWidth);
                mMinModulePitch = Math.Max(1, minModulePitch);

                if (mSymbolBitmap == null)
                {
                    //Construct a bitmap with the correct size
                    Size requiredSize;
                    int result;

                    // First pass on a 1x1 surface to learn the required size. The second pass
                    // renders into a bitmap of exactly that size. A failed second pass drops the
                    // bitmap so the next call retries.
                    using (Bitmap tempBitmap = new Bitmap(1, 1, PixelFormat.Format24bppRgb))
                        using (Graphics tempGraphics = Graphics.FromImage(tempBitmap))
                            requiredSize = Draw(mMinModuleWidth, mMinModulePitch, tempGraphics, out result);
                    if (requiredSize.IsEmpty)
                        return Size.Empty;
                    mSymbolBitmap = new Bitmap(requiredSize.Width, requiredSize.Height, PixelFormat.Format24bppRgb);
                    using (Graphics bmpGraphics = Graphics.FromImage(mSymbolBitmap))
                        requiredSize = Draw(mMinModuleWidth, mMinModulePitch, bmpGraphics, out result);
                    if (requiredSize.IsEmpty)
                    {
                        mSymbolBitmap = null;   //Set back to null as there is a problem
                        return Size.Empty;
                    }
                }

                //if null, then we just want the symbol size
                if (g != null)
                {
                    //Draw the bitmap in the correct color
                    ImageAttributes imageAttributes = new ImageAttributes();
                    // White is remapped to Transparent and black to foreColor, so only the dark
                    // modules are drawn over g's existing content.
                    ColorMap colorMapBlackToForeColor, colorMapWhiteToTransparent;
                    colorMapBlackToForeColor = new ColorMap();
                    colorMapBlackToForeColor.OldColor = Color.White;
                    colorMapBlackToForeColor.NewColor = Color.Transparent;
                    colorMapWhiteToTransparent = new ColorMap();
                    colorMapWhiteToTransparent.OldColor = Color.Black;
                    colorMapWhiteToTransparent.NewColor = foreColor;
                    ColorMap[] colorMaps = { colorMapBlackToForeColor, colorMapWhiteToTransparent };
                    imageAttributes.SetRemapTable(colorMaps, ColorAdjustType.Bitmap);
                    Rectangle rectSource = new Rectangle(0, 0, mSymbolBitmap.Width, mSymbolBitmap.Height);
                    g.DrawImage(mSymbolBitmap, rectSource, 0, 0, mSymbolBitmap.Width, mSymbolBitmap.Height, GraphicsUnit.Pixel, imageAttributes);
                }

                //Optimize the aspect ratio (note we use the TelriviaMinModule values as they are guaranteed not to be zero by this stage).
                if (minModuleWidth <= 0)
                {
                    // Integer division: a 250-pixel target over a 120-pixel symbol gives 2. A
                    // symbol wider than the target gives 0, which is raised to 1.
                    minModuleWidth = size.Width / mSymbolBitmap.Width;
                    minModuleWidth = Math.Max(1, minModuleWidth);
                }
                if (minModulePitch <= 0)
                {
                    minModulePitch = size.Height / mSymbolBitmap.Height;
                    minModulePitch = Math.Max(1, minModulePitch);
                }

                //Return the size
                symbolSize = mSymbolBitmap.Size;

                //Need to check whether the specified size is the actual size (in which case the symbol bitmap is valid),
                //or whether an optimal size has been specified (in which case, the symbol bitmap is different and needs to be disposed).
                if (mMinModuleWidth != minModuleWidth)
                {
                    // Only reached when the module values were derived by optimizing. The cached
                    // bitmap was built at 1x1 modules, so it is discarded. The next GetDrawingSize
                    // or Draw call with these values then matches them and rebuilds.
                    mMinModuleWidth = minModuleWidth;
                    mSymbolBitmap = null;
                }
                if (mMinModulePitch != minModulePitch)
                {
                    mMinModulePitch = minModulePitch;
                    mSymbolBitmap = null;
                }
            }
            return symbolSize;
        }

        /// <summary>
        /// Lets the catch below also trap corrupted-state exceptions from native code on .NET
        /// Framework.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        unsafe private Size Draw(int minModuleWidth, int minModulePitch, Graphics g, out int BCDResult)
        {
            BCDResult = -1;
            PDFS pdf;
            // All settings are narrowed to short to fit the native struct.
            pdf.Minm = (short)minModuleWidth;
            pdf.Minp = (short)minModulePitch;
            pdf.Ecc = (short)mSecurityLevel;
            pdf.Dcw = (short)mDataCodeWord;
            pdf.Smw = (short)mSymbolLineCount;
            // Boolean settings are passed to the encoder as 0 or 1 flags.
            if (mReduced)
                pdf.Cds = 1;
            else
                pdf.Cds = 0;
            // An undefined SymbolTypes value throws before the device context is taken. The
            // exception reaches the public caller and is not turned into -1.
            switch (mSymbolType)
            {
                case SymbolTypes.Pdf417:
                    pdf.Micro = 0;
                    break;
                case SymbolTypes.MicroPdf417:
                    pdf.Micro = 1;
                    break;
                default:
                    throw new InvalidOperationException();
            }
            if (mBinaryMode)
                pdf.Binary = 1;
            else
                pdf.Binary = 0;
            Size nSize = new Size();
            // The device context is released in the finally block on every path, including a throw
            // from the native call.
            IntPtr hDC = g.GetHdc();
            try
            {
                //Unmanaged strings are NULL terminator but since we use our own byte sizes (i.e. not char* size), we do not explicitly check for NULL as our string might contain a NULL
                byte[] dataBytes = mData;
                // A fixed statement on an empty array yields a null pointer, so a one-byte zero
                // array provides a valid pointer.
                if (dataBytes.Length == 0)
                {
                    dataBytes = new byte[1];
                    dataBytes[0] = 0;
                }
                fixed (byte* dtp = dataBytes)
                {
                    pdf.dtp = dtp;
                    // Length is taken from mData, so empty input is passed as length 0, and
                    // embedded zero bytes are counted by this length rather than ending the data.
                    pdf.len = (short)mData.Length;

                    //Add a NULL check for the data pointer.
                    short result;
                    RSIZE rs = new RSIZE();
                    if ((IntPtr)dtp == IntPtr.Zero)
                    {
                        //MSG_FAIL_BUILD_AND_DISPLAY__PDF_WITH_BCD
                        result = -1;
                    }
                    else
                    {
                        try
                        {
                            // The DLL matching the process bitness is the only one called.
                            if (Environment.Is64BitProcess)
                            {
                                result = PDF_Encode_x64(hDC, &pdf, &rs);
                            }
                            else
                            {
                                result = PDF_Encode(hDC, &pdf, &rs);
                            }
                        }
                        catch
                        {
                            // Any failure of the native call becomes -1.
                            result = -1;
                        }
                    }
                    // On failure nSize stays 0x0, which callers treat as failure through IsEmpty.
                    if (result == 0)
                    {
                        nSize.Width = rs.width;
                        nSize.Height = rs.height;
                    }
                    BCDResult = result;
                }
            }
            finally
            {
                g.ReleaseHdc(hDC);
            }
            return nSize;
        }

        #endregion

        #region Private Definitions

        /// <summary>
        /// This lock is static, so encoding and cache changes are serialized across all
        /// Pdf417Symbol instances.
        /// </summary>
        private static object m_oLockObject = new object();

        #endregion

        #region Private Fields

        private SymbolTypes mSymbolType;
        private int mSecurityLevel;
        private int mDataCodeWord;
        private int mSymbolLineCount;
        private bool mReduced;
        private bool mBinaryMode;
        private byte[] mData;
        private int mMinModuleWidth;
        private int mMinModulePitch;
        /// <summary>
        /// Null until a successful two-pass build. It is cleared whenever the module values change,
        /// including after OptimizeSize.
        /// </summary>
        private Bitmap mSymbolBitmap;

        #endregion
    }
}
