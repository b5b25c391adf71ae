/*
 * Renders a MaxiCode-style symbol by calling a native encoder in BCD32.dll or BCD64.dll, chosen by
 * process bitness. The encoder draws onto a GDI device context and reports the symbol's size. The
 * private Draw(Size, Graphics, Color) runs it twice: once on a 1x1 scratch bitmap to learn the
 * size, then into a bitmap of exactly that size. That bitmap is cached per instance and then
 * recolored onto the caller's Graphics. A static lock serializes every build and draw across all
 * instances.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace LanbeVo.Designer.Drawing
{
    //This file relies on the "BCD32.DLL" file that comes with TELRIVIA RTU, not with MLCommon

    public class MaxiSymbol
    {
        #region CBC64 Functions

        /// <summary>
        /// With Pack = 4 in a 64-bit process, the three leading shorts end at offset 6, Pcode
        /// starts at 8 and dtp at 20. Default packing would put dtp at 24, so this layout must
        /// match what the native encoder reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]   //default pack value is 8 but we need 4
        public struct MAXI
        {
            public short Symnum;
            public short Numsym;
            public short Md;
            public unsafe byte* Pcode;
            public short Class;
            public short Ccode;
            public unsafe byte* dtp;
            public short len;
        };

        /// <summary>
        /// The encoder writes the symbol's width and height here. The code reads them only when the
        /// call returns 0.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]   //default pack value is 8 but we need 4
        struct RSIZE
        {
            public short width;
            public short height;
        }

        /// <summary>
        /// This is the 32-bit entry point. Its twin MAXI_Encode_x64 is chosen at run time, and the
        /// code treats a return of 0 as success and anything else as failure.
        /// </summary>
        [DllImport("BCD32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        unsafe private static extern short MAXI_Encode(IntPtr HDC, MAXI* maxi, RSIZE* rs);

        [DllImport("BCD64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        unsafe private static extern short MAXI_Encode_x64(IntPtr HDC, MAXI* maxi, RSIZE* rs);

        #endregion

        #region Public Enumerated Type Declarations

        public enum ModeTypes
        {
            DeliveryNumeric = 2,
            DeliveryAlphaNumeric = 3,
            Standard = 4,
            Reader = 6,
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Null arrays are replaced with empty ones, so later Length reads and fixed blocks never
        /// see null.
        /// </summary>
        public MaxiSymbol(ModeTypes mode, byte[] postCode, int serviceClass, int countryCode, byte[] data)
        {
            mMode = mode;
            mPostCode = postCode; if (mPostCode == null) mPostCode = new byte[0];
            mServiceClass = serviceClass;
            mCountryCode = countryCode;
            mData = data; if (mData == null) mData = new byte[0];
        }

        #endregion

        #region Public Fields

        public ModeTypes Mode { get { return mMode; } }
        public byte[] PostCode { get { return mPostCode; } }
        public int ServiceClass { get { return mServiceClass; } }
        public int CountryCode { get { return mCountryCode; } }
        public byte[] Data { get { return mData; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Passing a null Graphics only builds or reuses the cached bitmap and returns its size. It
        /// returns Size.Empty if encoding fails.
        /// </summary>
        public Size GetDrawingSize()
        {
            return Draw(Size.Empty, null, Color.Black);
        }

        //---------------------------------------------------------------------
        public int GetSymbolDrawingResult()
        {
            // Encodes once on a throwaway 1x1 bitmap just to capture the native return code,
            // leaving the cached bitmap untouched. It returns -1 if the call threw.
            lock (m_oLockObject)
            {
                int nBCDResult = -1;
                using (Bitmap bmp = new Bitmap(1, 1, PixelFormat.Format24bppRgb))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        Draw(g, out nBCDResult);
                    }
                }
                return nBCDResult;
            }
        }

        /// <summary>
        /// Returns false when the symbol could not be encoded, so nothing was drawn.
        /// </summary>
        public bool Draw(Graphics g, Color foreColor)
        {
            return !Draw(Size.Empty, g, foreColor).IsEmpty;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The cached bitmap is built at most once per instance, and only when a previous attempt
        /// failed or none was made. Later calls reuse it as is.
        /// </summary>
        private Size Draw(Size size, Graphics g, Color foreColor)
        {
            Size symbolSize = Size.Empty;

            lock (m_oLockObject)
            {
                if (mSymbolBitmap == null)
                {
                    //Construct a bitmap with the correct size
                    Size requiredSize;
                    int result;

                    // First pass: the encoder only needs some device context to report rs, so a
                    // 1x1 surface is enough to learn the required dimensions.
                    using (Bitmap tempBitmap = new Bitmap(1, 1, PixelFormat.Format24bppRgb))
                        using (Graphics tempGraphics = Graphics.FromImage(tempBitmap))
                            requiredSize = Draw(tempGraphics, out result);
                    if (requiredSize.IsEmpty)
                        return Size.Empty;
                    // Second pass: encode again into a bitmap of exactly the reported size. If
                    // this second call fails, the partial bitmap is dropped, so the next call
                    // retries from scratch.
                    mSymbolBitmap = new Bitmap(requiredSize.Width, requiredSize.Height, PixelFormat.Format24bppRgb);
                    using (Graphics bmpGraphics = Graphics.FromImage(mSymbolBitmap))
                        requiredSize = Draw(bmpGraphics, out result);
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
                    // White pixels are remapped to Transparent and black to foreColor, so only the
                    // symbol's dark modules appear, in the caller's color, over whatever is
                    // already on g.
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
                    // The symbol is drawn at the origin of g at its native pixel size, with no
                    // scaling.
                    g.DrawImage(mSymbolBitmap, rectSource, 0, 0, mSymbolBitmap.Width, mSymbolBitmap.Height, GraphicsUnit.Pixel, imageAttributes);
                }
                // The bitmap size is returned whether or not anything was drawn, which is what
                // GetDrawingSize relies on.
                symbolSize = mSymbolBitmap.Size;
            }
            return symbolSize;
        }

        /// <summary>
        /// On .NET Framework this attribute lets the bare catch below also trap corrupted-state
        /// exceptions, such as access violations, raised inside the native encoder.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        unsafe private Size Draw(Graphics g, out int BCDResult)
        {
            BCDResult = -1;
            MAXI maxi;
            maxi.Symnum = 1;
            maxi.Numsym = 1;
            maxi.Md = (short)mMode;
            maxi.Class = (short)mServiceClass;
            maxi.Ccode = (short)mCountryCode;
            Size nSize = new Size();
            // The device context is taken before the try, so the finally block always releases it
            // even if encoding throws.
            IntPtr hDC = g.GetHdc();
            try
            {
                //Unmanaged strings are NULL terminator.
                //Since the post code has a fixed length in all mode types, and since the TELRIVIA dll uses a string copy that stops at the NULL
                //character, we can not pass a post code that needs padding as the actual fixed post length is ignored
                //e.g. we have postCode[0] = (byte)'1', postCode[1] = 0 then an exception will occur
                byte[] postCode = mPostCode;
                // A fixed statement on an empty array yields a null pointer. A single zero byte
                // gives the encoder a valid, empty, NUL-terminated post code.
                if (postCode.Length == 0)
                {
                    postCode = new byte[1];
                    postCode[0] = 0;
                }
                //Unmanaged strings are NULL terminator.
                //Since TELRIVIA dll uses a string copy that stops at the NULL character, we can not pass dataBytes that contain a NULL.
                byte[] dataBytes = mData;
                // This is the same substitution for the data. len still comes from mData, so an
                // empty input is passed with length 0.
                if (dataBytes.Length == 0)
                {
                    dataBytes = new byte[1];
                    dataBytes[0] = 0;
                }
                fixed (byte* pCode = postCode, dtp = dataBytes)
                {
                    maxi.Pcode = pCode;
                    maxi.dtp = dtp;
                    maxi.len = (short)mData.Length;

                    //Add a NULL check for the data pointer.
                    short result;
                    RSIZE rs = new RSIZE();
                    if ((IntPtr)dtp == IntPtr.Zero)
                    {
                        //MSG_FAIL_BUILD_AND_DISPLAY_MAXI_WITH_BCD
                        result = -1;
                    }
                    else
                    {
                        try
                        {
                            // Environment.Is64BitProcess decides which DLL is loaded and called.
                            // Only that one needs to be present at run time.
                            if (Environment.Is64BitProcess)
                            {
                                result = MAXI_Encode_x64(hDC, &maxi, &rs);
                            }
                            else
                            {
                                result = MAXI_Encode(hDC, &maxi, &rs);
                            }
                        }
                        catch
                        {
                            // Any failure of the native call, including a missing DLL or an access
                            // violation, is reduced to -1.
                            result = -1;
                        }
                    }
                    // On a nonzero result nSize stays 0x0, which callers detect through IsEmpty.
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
        /// This lock is static, so native encoding and bitmap caching are serialized across all
        /// MaxiSymbol instances, not just per object.
        /// </summary>
        private static object m_oLockObject = new object();

        #endregion

        #region Private Fields

        private ModeTypes mMode;
        private byte[] mPostCode;
        private int mServiceClass;
        private int mCountryCode;
        private byte[] mData;
        /// <summary>
        /// Stays null until a full two-pass build succeeds. After that it always reflects the
        /// values given to the constructor.
        /// </summary>
        private Bitmap mSymbolBitmap;

        #endregion
    }
}
