using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Media.Imaging;

namespace TELRIVIA.MLV5.MLFileManager.Windows
{
    /// <summary>
    /// アイコンの大きさ(Medium は小さいシェル アイコン、Large と ExtraLarge は大きいシェル アイコン)
    /// </summary>
    public enum SizeIcon
    {
        Medium = 0,
        Large = 1,
        ExtraLarge = 2,
    }

    /// <summary>
    /// 一覧とプロパティに出す、ファイルとフォルダーのシェル アイコン、種類名、サイズ表記
    /// </summary>
    public static class CardViewExplorerIconManager
    {
        /// <summary>
        /// The layout must match the shell's wide-character SHFILEINFO: 260 characters for the
        /// display name and 80 for the type name. The Unicode CharSet must match the DllImport.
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

        [Flags]
        public enum SHGFI : uint
        {
            /// <summary>
            /// LargeIcon is zero, meaning the absence of SmallIcon. OR-ing it changes nothing.
            /// </summary>
            LargeIcon = 0x000000000,
            SmallIcon = 0x000000001,
            /// <summary>
            /// With this flag the shell does not touch the file. It uses the attributes argument
            /// and the name's extension instead.
            /// </summary>
            UseFileAttributes = 0x000000010,
            AddOverlays = 0x000000020,
            Icon = 0x000000100,
            DisplayName = 0x000000200,
            TypeName = 0x000000400,
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SHGetFileInfo(string pszPath, int dwFileAttributes, out SHFILEINFO psfi, uint cbFileInfo, SHGFI uFlags);

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern long StrFormatByteSize(long fileSize, StringBuilder buffer, int bufferSize);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// 一覧用のアイコン(PNG)。シェルがアイコンを返さないときは null(アイコンなしで表示する)。
        /// </summary>
        public static byte[] GetLargeIconByte(string fullPath, bool showOverlay, SizeIcon sizeIcon, bool isPlaceholder)
        {
            try
            {
                // Medium uses the small shell icon. Large and ExtraLarge both use the large one
                // and give the same image.
                SHGFI flags = SHGFI.Icon | (sizeIcon == SizeIcon.Medium ? SHGFI.SmallIcon : SHGFI.LargeIcon);
                if (showOverlay)
                {
                    flags |= SHGFI.AddOverlays;
                }
                // 実体のない項目は属性からアイコンを決める
                if (isPlaceholder)
                {
                    flags |= SHGFI.UseFileAttributes;
                }
                // The attributes argument is read only when UseFileAttributes is set.
                int attributes = Directory.Exists(fullPath) ? 16 : 256;

                SHFILEINFO info;
                // cbFileInfo must be the marshaled size of the struct. A zero return or no icon
                // handle gives null.
                if (SHGetFileInfo(fullPath, attributes, out info, (uint)Marshal.SizeOf(typeof(SHFILEINFO)), flags) == IntPtr.Zero || info.hIcon == IntPtr.Zero)
                {
                    return null;
                }
                try
                {
                    // Icon.FromHandle does not take ownership. Disposing it does not free the
                    // handle, so the finally block calls DestroyIcon.
                    using (Icon icon = Icon.FromHandle(info.hIcon))
                    using (Bitmap bitmap = icon.ToBitmap())
                    using (MemoryStream stream = new MemoryStream())
                    {
                        bitmap.Save(stream, ImageFormat.Png);
                        return stream.ToArray();
                    }
                }
                finally
                {
                    DestroyIcon(info.hIcon);
                }
            }
            catch (Exception)
            {
                // Any failure gives null, the same as having no icon.
                return null;
            }
        }

        /// <summary>
        /// プロパティ画面用のアイコン(PNG)
        /// </summary>
        public static byte[] GetPropertyIconByte(string fullPath, bool showOverlay, SizeIcon sizeIcon, bool isPlaceholder)
        {
            // The same image as the list icon, with the same arguments.
            return GetLargeIconByte(fullPath, showOverlay, sizeIcon, isPlaceholder);
        }

        /// <summary>アイコンのバイト列を画像にする(null のときは null)</summary>
        public static Image BytesToImage(this byte[] bytes)
        {
            return bytes == null ? null : LibImage.BytesToImage(bytes);
        }

        /// <summary>画像を WPF の BitmapSource にする(null のときは null)</summary>
        public static BitmapSource ImageToBitmapSource(this Image image)
        {
            return image == null ? null : LibImage.ConvertToBitmapSource(new Bitmap(image));
        }
    }
}
