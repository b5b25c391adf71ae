/*
 * Loads the shared string resources and then the app's own strings. Also builds WPF resource
 * dictionaries and bitmap images from URIs, returning null instead of throwing when construction
 * fails.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace TELRIVIA.MLV5.MLLicenseAuthentication
{
    /// <summary>
    /// リソース管理クラス
    /// </summary>
    internal static class StringResourceManager
    {
        /// <summary>
        /// リソースをロードする
        /// </summary>
        public static void Load()
        {
            // The shared resources load before the app-specific ones.
            TELRIVIA.MLV5.StringResourceManager.Load();

            //アプリの文字リソースをロードする
            TELRIVIA.MLV5.MLLicenseAuthentication.App.StringResource.Load();
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 一般的なリソースロード操作を行うクラス
    /// </summary>
    internal sealed class LibResource
    {
        private class Const
        {
            /// <summary>
            /// Pack URI prefix for images in this assembly's Images folder. sImagePath is appended
            /// as is, so "icon.png" gives ".../component/Images/icon.png".
            /// </summary>
            public const string ImageUri =
                "pack://application:,,,/MLLicenseAuthentication;component/Images/";
        }

        /// <summary>
        /// ビューのリソースをロードする
        /// </summary>
        public static ResourceDictionary GetDictionary(string sPath)
        {
            try
            {
                // sPath is taken as a relative URI and resolved against the application.
                return new ResourceDictionary() {
                    Source = new Uri(sPath, UriKind.Relative) };
            }
            catch
            {
                // Any failure yields null, so callers must check the result before using it.
                return null;
            }
        }

        /// <summary>
        /// 画像リソースをロードする
        /// </summary>
        public static BitmapImage GetBitmapImage(string sImagePath)
        {
            try
            {
                return new BitmapImage(
                    new Uri(Const.ImageUri + sImagePath, UriKind.Absolute));
            }
            catch
            {
                // As with GetDictionary, an invalid path or URI returns null rather than an
                // exception.
                return null;
            }
        }
    }
}
