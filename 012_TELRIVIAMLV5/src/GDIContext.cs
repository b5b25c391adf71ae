/*
 * Holds one screen DC and one font handle for reuse across GetTextSizeGDIRefContext calls. The
 * constructor acquires the DC only in GDI mode, the measuring method creates the font on first
 * use, and Dispose deletes the font and releases the DC.
 */
using System;
using TELRIVIA.MLV5.Win32APIs;
using System.Drawing;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 폰트 측정시, dc,object를 계속 할당 하지 않도록, 한번 할당 한 후 재활용 해서 사용 하기 위한 class.
    /// </summary>
    public class GDIContext : IDisposable
    {
        #region gdi var
        private IntPtr hdc = System.IntPtr.Zero;
        private IntPtr fontPtr = System.IntPtr.Zero;

        private System.Drawing.Graphics graphics;
        public Graphics Graphics { get { return graphics; } set { graphics = value; } }
        public IntPtr Hdc {
            get { return hdc; }
            set { hdc = value; }
        }
        public IntPtr FontHandle
        {
            get { return fontPtr; }
            set { fontPtr = value; }
        }
        #endregion

        public GDIContext(Boolean isGDIMode)
        {
            if (isGDIMode)
            {
                graphics = Graphics.FromHwnd(IntPtr.Zero);
                hdc = graphics.GetHdc();
            }
        }

        /// <summary>
        /// Frees both handles; the font is deleted before the DC is released and the Graphics
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            if (fontPtr != IntPtr.Zero) GDI32.DeleteObject(fontPtr);
            if (graphics != null)
            {
                if (hdc != IntPtr.Zero) graphics.ReleaseHdc(hdc);
                graphics.Dispose();
            }
        }
    }
}
