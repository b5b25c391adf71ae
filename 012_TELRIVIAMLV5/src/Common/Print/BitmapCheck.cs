using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;

namespace TELRIVIA.MLV5.Common.Print
{
    public sealed class BitmapCheck
    {
        /// <summary>
        /// 判斷目前印表機與呼叫的風格是否支援，不支援DOT by DOT列印的印表機
        /// </summary>
        /// <returns>是=True/否=False</returns>
        public static bool IsValidateBitmapBlack()
        {
            // Draws a white 1x1 bitmap, then returns true only if every byte read back from it is
            // zero, so a normal white result gives false.
            return ValidateBitmapAllBlack(DrawValidateBitmap());
        }

        /// <summary>
        /// 製作驗證圖 1*1 大小 white
        /// </summary>
        /// <returns>驗證用即時Bitmap</returns>
        private static RenderTargetBitmap DrawValidateBitmap()
        {
            DrawingVisual visual = new DrawingVisual();
            int nVisualWidth = 1;
            int nVisualHeight = 1;
            // At 96 DPI one WPF device-independent unit maps to one pixel, so the 1x1 rectangle
            // fills exactly the single pixel of the bitmap.
            int width_Inch = 96;
            int height_Inch = 96;

            using (DrawingContext dc = visual.RenderOpen())
            {
                // A pen of thickness 0 keeps the outline from adding anything beyond the white
                // fill.
                dc.DrawRectangle(System.Windows.Media.Brushes.White, new System.Windows.Media.Pen(System.Windows.Media.Brushes.White, 0), new Rect(0, 0, nVisualWidth, nVisualHeight));
            }
            // Pbgra32 stores 4 bytes per pixel; a white, opaque pixel has all four set to 255.
            RenderTargetBitmap renderBitmap = new RenderTargetBitmap(nVisualWidth, nVisualHeight, width_Inch, height_Inch, PixelFormats.Pbgra32);

            // render the custom drawing onto the off-screen surface
            renderBitmap.Render(visual);

            return renderBitmap;
        }

        /// <summary>
        /// 判斷 RenderTargetBitmap 是否為全黑圖
        /// </summary>
        /// <param name="oRenderTargetBitmap"></param>
        /// <returns>全黑=True/其它=False</returns>
        private static bool ValidateBitmapAllBlack(RenderTargetBitmap oRenderTargetBitmap)
        {
            bool bIsReturn = true;
            using (MemoryStream stream = new MemoryStream())
            {
                var encoder = new BmpBitmapEncoder();
                // Encoding to BMP in memory lets System.Drawing's Bitmap read the pixels rendered
                // by WPF.
                encoder.Frames.Add(BitmapFrame.Create(oRenderTargetBitmap));
                encoder.Save(stream);

                Bitmap bitmap = new Bitmap(stream);
                Rectangle lockBitmapRect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                // Locking with the bitmap's own pixel format exposes the raw bytes without
                // conversion.
                System.Drawing.Imaging.BitmapData bmpData = bitmap.LockBits(lockBitmapRect, ImageLockMode.ReadWrite, bitmap.PixelFormat);

                System.IntPtr ptr = bmpData.Scan0;

                // Stride includes any row padding, so the copy covers whole rows; for example, a
                // 1x1 image at 4 bytes per pixel gives 4 * 1 = 4 bytes.
                int nBitmapByte = bmpData.Stride * bitmap.Height;
                byte[] rgbValues = new byte[nBitmapByte];

                System.Runtime.InteropServices.Marshal.Copy(ptr, rgbValues, 0, nBitmapByte);

                //驗證Bitmap是否為全黑圖
                for (int k = 0; k < rgbValues.Length; k++)
                {
                    // Any nonzero byte, alpha included, ends the scan with false; an empty buffer
                    // leaves the result true.
                    if (rgbValues[k] != 0)
                    {
                        bIsReturn = false;
                        break;
                    }
                }
                // The bits are released while the stream is still open.
                bitmap.UnlockBits(bmpData);
            }
            return bIsReturn;
        }
    }
}
