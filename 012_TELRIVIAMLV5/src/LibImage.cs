using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TELRIVIA.MLV5
{
    #region LibImage クラス
    /// <summary>
    /// ML 5.0 Common 画像 Library クラス
    /// </summary>
    /// <remarks>
    /// Pixel layouts used by the callers:
    /// 32bpp = 4 bytes per pixel in B, G, R, A order, rows top to bottom, stride = width * 4.
    /// 1bpp  = print data, 8 pixels per byte with the leftmost pixel in the highest bit, 1 = black dot,
    ///         rows top to bottom, stride = (width + 7) / 8.
    /// </remarks>
    public static class LibImage
    {
        #region 列挙型
        /// <summary>
        /// 保存できる画像形式
        /// </summary>
        public enum ImageTypes
        {
            Bmp,
            Jpeg,
            Png,
            Gif,
            Tiff,
        }
        #endregion

        #region 定数
        /// <summary>
        /// Bayer4 holds each of 0..15 once, so every 4 x 4 block spreads its thresholds evenly.
        /// </summary>
        private static class Const
        {
            /// <summary>WPF の論理 DPI</summary>
            public const double WpfDpi = 96.0;
            /// <summary>画像ファイルとして扱う拡張子</summary>
            public static readonly string[] ImageExtensions = { ".bmp", ".dib", ".jpg", ".jpeg", ".jpe", ".png", ".gif", ".tif", ".tiff" };
            /// <summary>4x4 Bayer matrix (ordered dithering)</summary>
            public static readonly int[,] Bayer4 = { { 0, 8, 2, 10 }, { 12, 4, 14, 6 }, { 3, 11, 1, 9 }, { 15, 7, 13, 5 } };
        }
        #endregion

        #region DPI
        /// <summary>
        /// 0 means not read yet; see ReadScreenDpi.
        /// </summary>
        private static float m_nDpiX;
        private static float m_nDpiY;

        /// <summary>
        /// 画面の水平 DPI
        /// </summary>
        public static float DpiX
        {
            get { ReadScreenDpi(); return m_nDpiX; }
        }

        /// <summary>
        /// 画面の垂直 DPI
        /// </summary>
        public static float DpiY
        {
            get { ReadScreenDpi(); return m_nDpiY; }
        }

        private static void ReadScreenDpi()
        {
            // Read once: after the first call the cached values are returned, so a later change of
            // screen DPI is not picked up.
            if (m_nDpiX > 0 && m_nDpiY > 0) return;
            float nDpiX = (float)Const.WpfDpi;
            float nDpiY = (float)Const.WpfDpi;
            try
            {
                // A Graphics for the null window handle reads the screen's DPI.
                using (System.Drawing.Graphics oGraphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    nDpiX = oGraphics.DpiX;
                    nDpiY = oGraphics.DpiY;
                }
            }
            catch (Exception) { /* 画面がない環境は 96dpi とする */ }
            // Stored after the try so a failed read still caches 96 and later calls do not retry.
            m_nDpiX = nDpiX;
            m_nDpiY = nDpiY;
        }
        #endregion

        #region 画像ファイル
        /// <summary>
        /// 画像ファイルを読み込む（ファイルはロックしない）
        /// </summary>
        /// <param name="sFilePath">画像ファイルのパス</param>
        /// <returns>画像</returns>
        public static BitmapSource GetBitmapSource(string sFilePath)
        {
            // FileShare.ReadWrite lets the file be read while another process has it open for
            // writing. BitmapCacheOption.OnLoad loads all pixels before the stream closes, so the
            // returned image holds no lock on the file.
            using (FileStream oStream = new FileStream(sFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // PreservePixelFormat keeps the file's own pixel format; IgnoreColorProfile skips
                // embedded colour profiles.
                BitmapDecoder oDecoder = BitmapDecoder.Create(oStream, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.OnLoad);
                // Only the first frame of a multi-frame file is returned.
                BitmapSource oSource = oDecoder.Frames[0];
                // Frozen so it can be used from other threads.
                oSource.Freeze();
                return oSource;
            }
        }

        /// <summary>
        /// 画像ファイルのピクセルサイズを取得する
        /// </summary>
        public static IntSize GetImagePixelSize(string sFilePath)
        {
            using (FileStream oStream = new FileStream(sFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // DelayCreation with no caching lets the frame report its pixel size without the
                // pixels being cached; only the first frame is measured.
                BitmapDecoder oDecoder = BitmapDecoder.Create(oStream, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                BitmapFrame oFrame = oDecoder.Frames[0];
                return new IntSize(oFrame.PixelWidth, oFrame.PixelHeight);
            }
        }

        /// <summary>
        /// 保存・取込みできる画像ファイルかどうか（拡張子で判定）
        /// </summary>
        public static bool IsSupportSaveImageFile(string sFilePath)
        {
            if (string.IsNullOrEmpty(sFilePath)) return false;
            // Compared in lower case, so .PNG matches .png. A path with no extension gives an
            // empty extension and false.
            string sExtension = Path.GetExtension(sFilePath).ToLowerInvariant();
            return Array.IndexOf(Const.ImageExtensions, sExtension) >= 0;
        }

        /// <summary>
        /// 画像をファイルに保存する
        /// </summary>
        /// <param name="eType">画像形式</param>
        /// <param name="sFilePath">保存先</param>
        /// <param name="oSource">画像</param>
        /// <returns>0 = 成功、-1 = 失敗</returns>
        public static int SaveImageFile(ImageTypes eType, string sFilePath, BitmapSource oSource)
        {
            // -1 for a null image or empty path; no file is touched then.
            if (oSource == null || string.IsNullOrEmpty(sFilePath)) return -1;
            BitmapEncoder oEncoder;
            switch (eType)
            {
                case ImageTypes.Bmp: oEncoder = new BmpBitmapEncoder(); break;
                case ImageTypes.Jpeg: oEncoder = new JpegBitmapEncoder(); break;
                case ImageTypes.Gif: oEncoder = new GifBitmapEncoder(); break;
                case ImageTypes.Tiff: oEncoder = new TiffBitmapEncoder(); break;
                // Png and any value not listed fall back to PNG.
                default: oEncoder = new PngBitmapEncoder(); break;
            }
            try
            {
                oEncoder.Frames.Add(BitmapFrame.Create(oSource));
                // FileMode.Create replaces an existing file. Any failure while encoding or writing
                // returns -1 instead of throwing.
                using (FileStream oStream = new FileStream(sFilePath, FileMode.Create, FileAccess.Write))
                {
                    oEncoder.Save(oStream);
                }
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 画像ファイルのバイト列（GIF アニメーション等）を System.Drawing.Image にする
        /// </summary>
        public static System.Drawing.Image BytesToImage(byte[] oBytes)
        {
            if (oBytes == null) return null;
            // Image.FromStream needs the stream for the image's whole life, so it is not disposed here.
            MemoryStream oStream = new MemoryStream(oBytes);
            return System.Drawing.Image.FromStream(oStream);
        }

        /// <summary>
        /// ファイルに関連付けられた小さいアイコンを取得する
        /// </summary>
        public static BitmapSource GetSmallIcon(string sFilePath)
        {
            if (string.IsNullOrEmpty(sFilePath)) return null;
            NativeMethods.SHFILEINFO oInfo = new NativeMethods.SHFILEINFO();
            uint nFlags = NativeMethods.SHGFI_ICON | NativeMethods.SHGFI_SMALLICON;
            if (!System.IO.File.Exists(sFilePath))
            {
                // 存在しないファイルは拡張子のアイコン
                nFlags |= NativeMethods.SHGFI_USEFILEATTRIBUTES;
            }
            // A zero return or a null icon handle means no icon was found, and null is returned.
            IntPtr nResult = NativeMethods.SHGetFileInfo(sFilePath, NativeMethods.FILE_ATTRIBUTE_NORMAL, ref oInfo, (uint)Marshal.SizeOf(oInfo), nFlags);
            if (nResult == IntPtr.Zero || oInfo.hIcon == IntPtr.Zero) return null;
            try
            {
                // The icon is copied into a WPF image, so the handle can be destroyed in the
                // finally block; icons returned by SHGetFileInfo are owned by the caller.
                BitmapSource oSource = Imaging.CreateBitmapSourceFromHIcon(oInfo.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                oSource.Freeze();
                return oSource;
            }
            finally
            {
                NativeMethods.DestroyIcon(oInfo.hIcon);
            }
        }
        #endregion

        #region 32bpp
        /// <summary>
        /// 画像を Bgra32 のピクセル列にする
        /// </summary>
        public static byte[] GetBitmapBgra32Pixels(BitmapSource oSource)
        {
            if (oSource == null) return null;
            return Get32bppPixelsFromBitmapSource(oSource, true);
        }

        /// <summary>
        /// Bgra32 のピクセル列から画像を作る
        /// </summary>
        public static BitmapSource GetBitmapSource(int nPixelWidth, int nPixelHeight, byte[] oPixels)
        {
            // oPixels must hold at least width * 4 * height bytes, e.g. 10 x 2 pixels needs 80.
            return GetBitmapSourceFrom32bppPixels(nPixelWidth, nPixelHeight, oPixels, true);
        }

        /// <summary>
        /// 画像を 32bpp のピクセル列にする
        /// </summary>
        /// <param name="oSource">画像</param>
        /// <param name="bIsAlpha">true = Bgra32（透過を保持）、false = Bgr32（4 バイト目は使わない）</param>
        public static byte[] Get32bppPixelsFromBitmapSource(BitmapSource oSource, bool bIsAlpha)
        {
            PixelFormat oFormat = bIsAlpha ? PixelFormats.Bgra32 : PixelFormats.Bgr32;
            // Converted only when the format differs; a source already in the wanted format is
            // copied directly.
            BitmapSource oConverted = oSource.Format == oFormat ? oSource : new FormatConvertedBitmap(oSource, oFormat, null, 0);
            // Rows are packed with no padding: a 10-pixel row takes 40 bytes, and pixel (x, y)
            // starts at (y * width + x) * 4.
            int nStride = oConverted.PixelWidth * 4;
            byte[] oPixels = new byte[nStride * oConverted.PixelHeight];
            oConverted.CopyPixels(oPixels, nStride, 0);
            return oPixels;
        }

        /// <summary>
        /// 32bpp のピクセル列から画像を作る
        /// </summary>
        /// <param name="bIsAlpha">true = Bgra32、false = Bgr32（4 バイト目は無視する）</param>
        public static BitmapSource GetBitmapSourceFrom32bppPixels(int nPixelWidth, int nPixelHeight, byte[] oPixels, bool bIsAlpha)
        {
            // Null data or a non-positive size returns null instead of throwing.
            if (oPixels == null || nPixelWidth <= 0 || nPixelHeight <= 0) return null;
            int nStride = nPixelWidth * 4;
            BitmapSource oSource = BitmapSource.Create(nPixelWidth, nPixelHeight, Const.WpfDpi, Const.WpfDpi,
                bIsAlpha ? PixelFormats.Bgra32 : PixelFormats.Bgr32, null, oPixels, nStride);
            oSource.Freeze();
            return oSource;
        }

        /// <summary>
        /// 色を ARGB の整数値にする
        /// </summary>
        public static int ToArgb(Color oColor)
        {
            // The bytes are promoted to int before shifting. With A >= 128 the result is negative:
            // opaque white is 0xFFFFFFFF, i.e. -1.
            return (oColor.A << 24) | (oColor.R << 16) | (oColor.G << 8) | oColor.B;
        }
        #endregion

        #region 1bpp（印字データ）
        /// <summary>
        /// 1bpp の印字データから画像を作る（1 = 黒）
        /// </summary>
        public static BitmapSource GetBitmapSourceFrom1bppPixels(int nPixelWidth, int nPixelHeight, byte[] oPixels)
        {
            if (oPixels == null || nPixelWidth <= 0 || nPixelHeight <= 0) return null;
            // Rows round up to whole bytes: width 10 gives 2 bytes per row, with the last 6 bits
            // of each row unused.
            int nStride = (nPixelWidth + 7) / 8;
            // Index 0 is white and 1 black, so a set bit shows as a black dot.
            BitmapPalette oPalette = new BitmapPalette(new[] { Colors.White, Colors.Black });
            byte[] oBuffer = oPixels;
            // A short buffer is copied into a zero-filled one of full size, so missing rows come
            // out white; the caller's array is not changed.
            if (oPixels.Length < nStride * nPixelHeight)
            {
                oBuffer = new byte[nStride * nPixelHeight];
                Array.Copy(oPixels, oBuffer, oPixels.Length);
            }
            BitmapSource oSource = BitmapSource.Create(nPixelWidth, nPixelHeight, Const.WpfDpi, Const.WpfDpi, PixelFormats.Indexed1, oPalette, oBuffer, nStride);
            oSource.Freeze();
            return oSource;
        }

        /// <summary>
        /// 簡易グラフィック方式（しきい値）で 1bpp の印字データにする
        /// </summary>
        /// <param name="oSource">画像</param>
        /// <param name="nThreshold">しきい値（輝度がこれより小さい点を黒にする）</param>
        public static byte[] Get1bppPixelsFromBitmapSource(BitmapSource oSource, int nThreshold)
        {
            byte[] oPixels;
            // The bool result is dropped; a null image gives null.
            CreatePrintGraphicWithSimple(oSource, true, out oPixels, nThreshold);
            return oPixels;
        }

        /// <summary>
        /// 中間調グラフィック方式（組織的ディザ）で 1bpp の印字データにする
        /// </summary>
        public static byte[] Get1bppPixelsFromHalftonBitmapSource(BitmapSource oSource)
        {
            byte[] oPixels;
            CreatePrintGraphicWithOrderedDithering(oSource, true, out oPixels);
            return oPixels;
        }

        /// <summary>
        /// 簡易グラフィック方式で印字データを作る
        /// </summary>
        /// <param name="oSource">画像</param>
        /// <param name="bIsTransparentWhite">true = 透過部分を白として扱う</param>
        /// <param name="oPixels">1bpp の印字データ</param>
        /// <param name="nThreshold">しきい値（輝度がこれより小さい点を黒にする）</param>
        /// <returns>作成できたかどうか</returns>
        public static bool CreatePrintGraphicWithSimple(BitmapSource oSource, bool bIsTransparentWhite, out byte[] oPixels, int nThreshold)
        {
            // Every pixel is compared with the same threshold.
            return CreatePrintGraphic(oSource, bIsTransparentWhite, out oPixels, (x, y) => nThreshold);
        }

        /// <summary>
        /// 中間調グラフィック方式（4x4 の組織的ディザ）で印字データを作る
        /// </summary>
        /// <param name="oSource">画像</param>
        /// <param name="bIsTransparentWhite">true = 透過部分を白として扱う</param>
        /// <param name="oPixels">1bpp の印字データ</param>
        /// <returns>作成できたかどうか</returns>
        public static bool CreatePrintGraphicWithOrderedDithering(BitmapSource oSource, bool bIsTransparentWhite, out byte[] oPixels)
        {
            // The Bayer values 0..15 give thresholds 8, 24, ... 248 over the 0..255 brightness range.
            return CreatePrintGraphic(oSource, bIsTransparentWhite, out oPixels, (x, y) => Const.Bayer4[y & 3, x & 3] * 16 + 8);
        }

        /// <summary>
        /// Converts to Bgra32, takes each pixel's brightness and sets a black bit where it is below
        /// the threshold for that x, y. Returns false with null output only for a null image.
        /// </summary>
        private static bool CreatePrintGraphic(BitmapSource oSource, bool bIsTransparentWhite, out byte[] oPixels, Func<int, int, int> oThreshold)
        {
            oPixels = null;
            if (oSource == null) return false;
            int nWidth = oSource.PixelWidth;
            int nHeight = oSource.PixelHeight;
            byte[] oBgra = Get32bppPixelsFromBitmapSource(oSource, true);
            int nStride = (nWidth + 7) / 8;
            // The new array is all zero, i.e. white; only black bits are set below.
            byte[] oResult = new byte[nStride * nHeight];
            for (int y = 0; y < nHeight; y++)
            {
                for (int x = 0; x < nWidth; x++)
                {
                    // Same packed stride as Get32bppPixelsFromBitmapSource: width * 4.
                    int i = (y * nWidth + x) * 4;
                    // Integer brightness with weights 0.299 R, 0.587 G, 0.114 B, giving 0..255;
                    // pure red gives 76.
                    int nGray = (oBgra[i + 2] * 299 + oBgra[i + 1] * 587 + oBgra[i] * 114) / 1000;
                    if (bIsTransparentWhite)
                    {
                        // 白の上に重ねた明るさ
                        int nAlpha = oBgra[i + 3];
                        // Blends onto white: brightness 0 at alpha 128 gives 127, and alpha 0
                        // always gives 255. When bIsTransparentWhite is false, alpha is ignored
                        // and only the colour channels count.
                        nGray = (nGray * nAlpha + 255 * (255 - nAlpha)) / 255;
                    }
                    // Strictly below: with the dither thresholds 8..248, brightness 0 is always
                    // black and 255 never is.
                    if (nGray < oThreshold(x, y))
                    {
                        // Leftmost pixel in the high bit: x = 0 sets 0x80 of byte 0, x = 9 sets
                        // 0x40 of byte 1.
                        oResult[y * nStride + (x >> 3)] |= (byte)(0x80 >> (x & 7));
                    }
                }
            }
            oPixels = oResult;
            return true;
        }
        #endregion

        #region 描画
        /// <summary>
        /// ブラシを描画した画像を作る
        /// </summary>
        /// <param name="oBrush">ブラシ</param>
        /// <param name="nWidth">描画する幅</param>
        /// <param name="nHeight">描画する高さ</param>
        /// <param name="nPixelWidth">画像のピクセル幅</param>
        /// <param name="nPixelHeight">画像のピクセル高</param>
        /// <param name="nDpi">画像の DPI</param>
        public static BitmapSource BitmapSourceFromBrush(Brush oBrush, double nWidth, double nHeight, int nPixelWidth, int nPixelHeight, int nDpi)
        {
            DrawingVisual oVisual = new DrawingVisual();
            using (DrawingContext oContext = oVisual.RenderOpen())
            {
                // The rectangle is in device-independent units; at nDpi it covers nWidth * nDpi /
                // 96 pixels, e.g. width 100 at 192 dpi fills 200 pixels.
                oContext.DrawRectangle(oBrush, null, new Rect(0, 0, nWidth, nHeight));
            }
            // At least 1 x 1 pixels so a zero size still yields a bitmap. RenderTargetBitmap
            // renders into Pbgra32.
            RenderTargetBitmap oBitmap = new RenderTargetBitmap(Math.Max(1, nPixelWidth), Math.Max(1, nPixelHeight), nDpi, nDpi, PixelFormats.Pbgra32);
            oBitmap.Render(oVisual);
            oBitmap.Freeze();
            return oBitmap;
        }

        /// <summary>
        /// 印字データ用に幅と高さを 8 の倍数に切り上げる
        /// </summary>
        public static System.Drawing.Size CorrectBitmapSize(int nWidth, int nHeight)
        {
            // Rounds up to a multiple of 8 with a minimum of 8: 10 gives 16, 16 stays 16, 0 gives
            // 8.
            int nCorrectWidth = Math.Max(8, (nWidth + 7) / 8 * 8);
            int nCorrectHeight = Math.Max(8, (nHeight + 7) / 8 * 8);
            return new System.Drawing.Size(nCorrectWidth, nCorrectHeight);
        }
        #endregion

        #region System.Drawing との変換
        /// <summary>
        /// WPF の画像を System.Drawing.Bitmap にする
        /// </summary>
        public static System.Drawing.Bitmap ConvertToDrawingBitmap(BitmapSource oSource, System.Drawing.Imaging.PixelFormat ePixelFormat)
        {
            // Goes through a BMP stream so System.Drawing can read the pixels.
            using (MemoryStream oStream = new MemoryStream())
            {
                BmpBitmapEncoder oEncoder = new BmpBitmapEncoder();
                oEncoder.Frames.Add(BitmapFrame.Create(oSource));
                oEncoder.Save(oStream);
                oStream.Position = 0;
                using (System.Drawing.Bitmap oBitmap = new System.Drawing.Bitmap(oStream))
                {
                    // Clone copies the pixels into a bitmap that no longer needs the stream, which
                    // is disposed on return; it also converts to ePixelFormat.
                    return oBitmap.Clone(new System.Drawing.Rectangle(0, 0, oBitmap.Width, oBitmap.Height), ePixelFormat);
                }
            }
        }

        /// <summary>
        /// System.Drawing.Bitmap を WPF の画像にする
        /// </summary>
        public static BitmapSource ConvertToBitmapSource(System.Drawing.Bitmap oBitmap)
        {
            // GetHbitmap creates a GDI bitmap the caller owns; CreateBitmapSourceFromHBitmap
            // copies it, so the handle is released in the finally block.
            IntPtr hBitmap = oBitmap.GetHbitmap();
            try
            {
                BitmapSource oSource = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                oSource.Freeze();
                return oSource;
            }
            finally
            {
                Win32API.DeleteObject(hBitmap);
            }
        }

        /// <summary>
        /// GDI の StretchBlt（COLORONCOLOR）で拡大縮小する
        /// </summary>
        public static System.Drawing.Bitmap StretchBitmapWithGDI32(System.Drawing.Bitmap oBitmap, System.Drawing.Size oSize)
        {
            // At least 1 x 1 pixel.
            int nWidth = Math.Max(1, oSize.Width);
            int nHeight = Math.Max(1, oSize.Height);
            // The screen DC only serves as the model for the memory DCs and the target bitmap,
            // which take the screen's colour format.
            IntPtr hScreenDC = NativeMethods.GetDC(IntPtr.Zero);
            IntPtr hSrcDC = Win32API.CreateCompatibleDC(hScreenDC);
            IntPtr hDstDC = Win32API.CreateCompatibleDC(hScreenDC);
            IntPtr hSrcBitmap = oBitmap.GetHbitmap();
            IntPtr hDstBitmap = NativeMethods.CreateCompatibleBitmap(hScreenDC, nWidth, nHeight);
            // The previously selected objects are kept so they can be put back before the bitmaps
            // are deleted; a GDI bitmap is not to be deleted while selected into a DC.
            IntPtr hOldSrc = Win32API.SelectObject(hSrcDC, hSrcBitmap);
            IntPtr hOldDst = Win32API.SelectObject(hDstDC, hDstBitmap);
            try
            {
                // COLORONCOLOR drops rows and columns instead of blending them, so pixels keep
                // their original colours.
                NativeMethods.SetStretchBltMode(hDstDC, NativeMethods.COLORONCOLOR);
                Win32API.StretchBlt(hDstDC, 0, 0, nWidth, nHeight, hSrcDC, 0, 0, oBitmap.Width, oBitmap.Height, NativeMethods.SRCCOPY);
                // The target bitmap is deselected before Image.FromHbitmap copies it; the copy
                // stays valid after the handle is deleted below.
                Win32API.SelectObject(hDstDC, hOldDst);
                return System.Drawing.Image.FromHbitmap(hDstBitmap);
            }
            finally
            {
                // Cleanup order: restore the source selection, delete both bitmaps, delete the
                // memory DCs, then release the screen DC.
                Win32API.SelectObject(hSrcDC, hOldSrc);
                Win32API.DeleteObject(hSrcBitmap);
                Win32API.DeleteObject(hDstBitmap);
                NativeMethods.DeleteDC(hSrcDC);
                NativeMethods.DeleteDC(hDstDC);
                NativeMethods.ReleaseDC(IntPtr.Zero, hScreenDC);
            }
        }
        #endregion

        #region Win32
        private static class NativeMethods
        {
            public const uint SHGFI_ICON = 0x100;
            public const uint SHGFI_SMALLICON = 0x1;
            public const uint SHGFI_USEFILEATTRIBUTES = 0x10;
            public const uint FILE_ATTRIBUTE_NORMAL = 0x80;
            public const int COLORONCOLOR = 3;
            public const uint SRCCOPY = 0x00CC0020;

            /// <summary>
            /// Sequential Unicode layout with fixed 260 and 80 character fields must match the
            /// native structure; its marshalled size is passed as cbFileInfo.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SHFILEINFO
            {
                public IntPtr hIcon;
                public int iIcon;
                public uint dwAttributes;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
                public string szDisplayName;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
                public string szTypeName;
            }

            [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

            [DllImport("user32.dll")]
            public static extern bool DestroyIcon(IntPtr hIcon);

            [DllImport("user32.dll")]
            public static extern IntPtr GetDC(IntPtr hWnd);

            [DllImport("user32.dll")]
            public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

            [DllImport("gdi32.dll")]
            public static extern int SetStretchBltMode(IntPtr hdc, int iStretchMode);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteDC(IntPtr hdc);
        }
        #endregion
    }
    #endregion
}
