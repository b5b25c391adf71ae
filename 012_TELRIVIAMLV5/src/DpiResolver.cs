/*
 * Reads the desktop window's DPI once, in the static constructor, and exposes the horizontal value
 * and its ratio to 96 DPI; the vertical value is read but discarded.
 */
namespace TELRIVIA.MLV5
{
    /// <summary>
    /// デスクトップウインドのDPIを取得、計算などをサポートするクラスです。
    /// </summary>
    public static class DpiResolver
    {
        private static readonly double _desktopWindowDpiX;
        private static readonly double _dpiScaling;

        static DpiResolver()
        {
            GetDesktopWindowDpi(out _desktopWindowDpiX, out double _);
            // The ratio is relative to 96 DPI, so a 144 DPI desktop gives 1.5 and a 96 DPI desktop
            // gives 1.0.
            _dpiScaling = _desktopWindowDpiX / 96d;
        }

        /// <summary>
        /// デスクトップウインドの横方向DPI
        /// </summary>
        public static double DesktopWindowDpiX
        {
            get { return _desktopWindowDpiX; }
        }

        /// <summary>
        /// DpiX取得の倍率
        /// </summary>
        public static double DpiScaling
        {
            get { return _dpiScaling; }
        }


        /// <summary>
        /// デスクトップウインドからDPIを取得
        /// </summary>
        /// <param name="dpiX"></param>
        /// <param name="dpiY"></param>
        private static void GetDesktopWindowDpi(out double dpiX, out double dpiY)
        {
            // The Graphics object is disposed as soon as both values are copied out.
            using (var oGraphics = System.Drawing.Graphics.FromHwnd(TELRIVIA.MLV5.Win32APIs.User32.GetDesktopWindow()))
            {
                dpiX = oGraphics.DpiX;
                dpiY = oGraphics.DpiY;
            }
        }
    }
}
