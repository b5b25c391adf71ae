using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 入力画面の画像（画像・ボタン・キャンバスの背景）をファイルから読む。
    /// The picture is kept as Bgra32 pixels with its pixel size, as the image settings store it
    /// (ImageData rebuilds the picture from them). For an animated GIF the file's bytes are kept
    /// as well, so the animation can be played. A relative name is resolved against the open
    /// file's folder.
    /// </summary>
    public sealed class ImageFileData
    {
        private ImageFileData()
        {
        }

        /// <summary>Bgra32 のピクセル列</summary>
        public byte[] Pixels { get; private set; }

        /// <summary>幅(pixel)</summary>
        public int PixelWidth { get; private set; }

        /// <summary>高さ(pixel)</summary>
        public int PixelHeight { get; private set; }

        /// <summary>アニメーション GIF のファイルのバイト列（アニメーション GIF でなければ null）</summary>
        public byte[] AnimatedGifBytes { get; private set; }

        /// <summary>
        /// 画像ファイルを読む。
        /// </summary>
        /// <param name="sFileName">ファイル名（相対の場合は開いているファイルのフォルダから）</param>
        /// <param name="oData">読んだ画像（失敗した場合は null）</param>
        /// <param name="sMessage">失敗した理由（成功した場合は空）</param>
        /// <returns>読めた場合 true</returns>
        public static bool TryLoad(string sFileName, out ImageFileData oData, out string sMessage)
        {
            oData = null;
            sMessage = string.Empty;
            if (string.IsNullOrEmpty(sFileName))
            {
                sMessage = Manager.GetString("Message.W_ImageFileNotSpecified");
                return false;
            }
            string sPath = (Manager.File != null && !Path.IsPathRooted(sFileName)) ? Manager.File.GetAbsoluteFilePath(sFileName) : sFileName;
            if (!System.IO.File.Exists(sPath))
            {
                sMessage = string.Format(Manager.GetString("Message.W_ImageFileNotFound"), sPath);
                return false;
            }
            try
            {
                BitmapSource oSource = LibImage.GetBitmapSource(sPath);
                if (oSource == null)
                {
                    sMessage = string.Format(Manager.GetString("Message.W_ImageFileNotRead"), sPath);
                    return false;
                }
                ImageFileData oResult = new ImageFileData
                {
                    Pixels = LibImage.GetBitmapBgra32Pixels(oSource),
                    PixelWidth = oSource.PixelWidth,
                    PixelHeight = oSource.PixelHeight,
                };
                if (string.Equals(Path.GetExtension(sPath), ".gif", StringComparison.OrdinalIgnoreCase))
                {
                    byte[] oBytes = System.IO.File.ReadAllBytes(sPath);
                    using (MemoryStream oStream = new MemoryStream(oBytes))
                    {
                        GifBitmapDecoder oDecoder = new GifBitmapDecoder(oStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                        if (oDecoder.Frames.Count > 1)
                        {
                            oResult.AnimatedGifBytes = oBytes;
                        }
                    }
                }
                oData = oResult;
                return true;
            }
            catch (Exception ex)
            {
                sMessage = ex.Message;
                return false;
            }
        }
    }
}
