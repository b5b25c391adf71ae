/*
 * Builds WPF resource objects from paths: a ResourceDictionary from a relative URI, and a
 * BitmapImage from a file name appended to a fixed pack URI for the component's Images folder.
 * Both methods turn any exception into a null return, so callers must check for null.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace TELRIVIA.MLV5.PrinterConvert
{
    internal sealed class LibResource
    {
        #region Const定義

        /// <summary>
        /// リソースファイル定数定義クラスです。
        /// </summary>
        private class Const
        {
            /// <summary>
            /// イメージへのURI
            /// </summary>
            public const string ImageUri = "pack://application:,,,/PrinterConvert;component/Images/";
        }

        #endregion

        #region メソッド

        /// <summary>
        /// リソースディレクトリの取得を行います。
        /// </summary>
        /// <param name="sPath">パス</param>
        /// <returns>成功時：ResourceDictionary、失敗時：null</returns>
        public static ResourceDictionary GetDictionary(string sPath)
        {
            try
            {
                // Setting Source loads the dictionary at once, so a bad or missing relative path
                // throws here and falls to the catch below.
                return new ResourceDictionary() { Source = new Uri(sPath, UriKind.Relative) };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// イメージの取得を行います。
        /// </summary>
        /// <param name="sImagePath">画像ファイル名</param>
        /// <returns>成功時：BitmapImage、失敗時：null</returns>
        public static BitmapImage GetBitmapImage(string sImagePath)
        {
            try
            {
                // The name is appended directly after the trailing slash of ImageUri; for example
                // "a.png" becomes ImageUri followed by "a.png".
                return new BitmapImage(new Uri(Const.ImageUri + sImagePath, UriKind.Absolute));
            }
            catch
            {
                return null;
            }
        }

        #endregion
    }
}
