/*
 * Builds WPF resource objects from paths inside the MLMaintenance assembly. Any exception thrown
 * while an object is being constructed becomes a null return, so callers must check the result for
 * null instead of catching exceptions.
 */
namespace TELRIVIA.MLV5.MLMaintenance {
    using System;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using System;

    /// <summary>
    /// リソースユーザーサポートクラス
    /// </summary>
    internal sealed class LibResource {
        /// <summary>
        /// ResourceDictionaryの取得
        /// </summary>
        /// <param name="sPath">相対パス（“/MLMaintenance;component/Resources/ResourcesPath.xaml”フォーマットで入力する）</param>
        /// <returns>作成したResourceDictionaryオブジェクト</returns>
        public static ResourceDictionary GetDictionary(string sPath) {
            try {
                // The path is treated as a relative URI, so it must use the
                // "/MLMaintenance;component/..." form. An exception from the Uri constructor or
                // from setting Source returns null.
                return new ResourceDictionary() { Source = new Uri(sPath, UriKind.Relative) };
            } catch {
                return null;
            }
        }
        /// <summary>
        /// BitmapImageの取得
        /// </summary>
        /// <param name="sImagePath">イメージファイルのパス（Imagesフォルダからの相対パスで指定） </param>
        /// <returns>作成したBitmpaImageオブジェクト</returns>
        public static BitmapImage GetBitmapImage(string sImagePath) {
            try {
                return new BitmapImage(new Uri("pack://application:,,,/MLMaintenance;component/Images/" + sImagePath, UriKind.Absolute));
            } catch {
                return null;
            }
        }

        #region Constクラス
        private class Const {
            /// <summary>
            /// イメージシステムフォルダパス
            /// </summary>
            public const string ImageUri = "pack://application:,,,/MLMaintenance;component/Images/";
        }
        #endregion
    }
}
